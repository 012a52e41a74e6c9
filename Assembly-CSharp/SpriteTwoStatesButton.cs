/*
 * Button with two child sprites, "NotActive" and "Active", showing the active one only while
 * touched. Hiding it with SetVisible also stops touch handling in Update. SetButtonImages swaps
 * both images by atlas name and can be called before Awake.
 */
using UnityEngine;

public class SpriteTwoStatesButton : SpriteButton
{
	private SpriteWrapperBase _spriteActive;
	private bool _isInited;
	private bool _isVisible = true;

	public SpriteWrapperBase SpriteActive
	{
		get { return _spriteActive; }
	}

	public bool IsVisible()
	{
		return _isVisible;
	}

	public void SetVisible(bool isVisible)
	{
		_isVisible = isVisible;
		SpriteHelper.SetVisible(_sprite.gameObject, isVisible);
		SpriteHelper.SetVisible(_spriteActive.gameObject, isVisible);
	}

	protected override void Awake()
	{
		// The flag lets SetButtonImages run this early from another object's Awake without Unity's
		// later call repeating it.
		if (_isInited)
			return;
		_sprite = SpriteWrapperBase.Get(SpriteHelper.GetChild(gameObject, "NotActive"));
		_spriteActive = SpriteWrapperBase.Get(SpriteHelper.GetChild(gameObject, "Active"));
		_isInited = true;
	}

	public void SetButtonImages(string nonActiveName, string activeName){
		Awake();
		// Both images come from the not-active sprite's atlas, so both names must exist in it.
		exAtlas atlas = _sprite.GetEx2dSprite().atlas;
		int index1 = atlas.GetIndexByName(nonActiveName);
		int index2 = atlas.GetIndexByName(activeName);
		_sprite.GetEx2dSprite().SetSprite(atlas, index1, false);
		_spriteActive.GetEx2dSprite().SetSprite(atlas, index2, false);
	}

	protected override void Update()
	{
		// Hidden buttons skip base.Update, so they register no touches, and both sprites are
		// forced hidden every frame.
		if (_isVisible)
		{
			base.Update();
			SpriteHelper.SetVisible(_sprite.gameObject, !_isTouching);
			SpriteHelper.SetVisible(_spriteActive.gameObject, _isTouching);
		}
		else
		{
			SpriteHelper.SetVisible(_sprite.gameObject, false);
			SpriteHelper.SetVisible(_spriteActive.gameObject, false);
		}
	}
}
