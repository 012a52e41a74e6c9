/*
 * Shows a sequence of help pages on a cloned sprite, picking Russian or default page textures at
 * construction. ShowHelpScreen clones the given object, sets the first page at once and preloads
 * the rest a frame later through a coroutine on the owning MonoBehaviour. The owner must call
 * Update every frame, so that a click or touch at or below y 420 advances a page or, after the
 * last one, hides the screen. Hiding calls OnHide, destroys the clone and, a second later, unloads
 * unused assets.
 */
using System;
using System.Collections;
using UnityEngine;

public class HelpScreen
{
	/// <summary>
	/// Host used only to run coroutines, since this class is not a component.
	/// </summary>
	private MonoBehaviour _monoBehavior;
	private bool _isHelpScreenShowing;
	private exSprite _spriteHelpBig;
	/// <summary>
	/// Cache for preloaded pages; slot 0 stays empty because the first page is set straight on the
	/// material.
	/// </summary>
	private Texture2D[] _helpTextures = new Texture2D[3];

	public Action OnHide;
	private string[] _helpSprites;

	private int _currentSpriteNumber;

	public HelpScreen(MonoBehaviour monoBehavior)
	{
		if (UserSettingsPath.IsLanguageRu())
		{
			_helpSprites = new[]
			{
				"Textures/help1__1_rus",
				"Textures/help1__2_rus",
				"Textures/help3_rus"
			};
		}
		else
		{
			_helpSprites = new[]
			{
				"Textures/help1",
				"Textures/help2",
				"Textures/help3"
            };
		}
		
		_monoBehavior = monoBehavior;
	}

	public void Update()
	{
		Vector3 position;
		if (_isHelpScreenShowing && InputHelper.IsClickOrTouch(out position, true))
		{
			// Clicks above y 420 are ignored.
			if (position.y <= 420)
			{
				if (GameSaves.Inst.IsMusicOn)
				{
					SpriteButton.GetAudioSourceComponent().Play();
				}
				// With three pages, clicks move the index from 0 to 1 to 2, and the third click
				// hides the screen.
				if (_currentSpriteNumber < _helpSprites.Length - 1)
				{
					_currentSpriteNumber++;
					_monoBehavior.StartCoroutine(ShowHelpTexture(false));
				}
				else
				{
					_monoBehavior.StartCoroutine(HideHelpScreen());
				}
			}
		}
	}

	public void ShowHelpScreen(GameObject objectToClone, Vector3 position, float scale)
	{
		AnalyticLogger.LogHelpScene();
		_isHelpScreenShowing = true;
		_spriteHelpBig = ((GameObject) UnityEngine.Object.Instantiate(objectToClone)).GetComponent<exSprite>();
		_spriteHelpBig.name = "HelpScreen";
		_spriteHelpBig.gameObject.transform.position = position;
		SpriteHelper.SetScaleY(_spriteHelpBig.gameObject, scale);
		_currentSpriteNumber = 0;
		_monoBehavior.StartCoroutine(ShowHelpTexture(true));
	}

	private IEnumerator ShowHelpTexture(bool isFirst)
	{
		if (isFirst)
		{
			// Going through material gives the clone its own material instance, so later pages set
			// on sharedMaterial change that instance and not the cloned source object's.
			_spriteHelpBig.renderer.material.mainTexture = (Texture2D) Resources.Load(_helpSprites[_currentSpriteNumber], typeof (Texture2D));
		}
		else
		{
			_spriteHelpBig.renderer.sharedMaterial.mainTexture = _helpTextures[_currentSpriteNumber];
		}

		if (isFirst)
		{
			// Waiting one frame lets the first page show before the remaining pages are loaded.
			yield return null;
			for (int i = 1; i < _helpSprites.Length; i++)
			{
				_helpTextures[i] = (Texture2D) Resources.Load(_helpSprites[i], typeof (Texture2D));
			}
		}
	}

	private IEnumerator HideHelpScreen()
	{
		if (OnHide != null)
			OnHide();

		_isHelpScreenShowing = false;
		for (int i = 0; i < _helpTextures.Length; i++)
		{
			_helpTextures[i] = null;
		}

		_spriteHelpBig.gameObject.active = false;
		UnityEngine.Object.Destroy(_spriteHelpBig.gameObject);
		_spriteHelpBig = null;

		// The one-second wait lets the destroy take effect before unused assets are unloaded and
		// memory is collected.
		yield return new WaitForSeconds(1);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
