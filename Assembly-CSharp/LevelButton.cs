/*
 * Level-select button that shows its number when unlocked, or only a lock sprite when locked, and
 * dims whichever sprite is showing to 0.6 alpha while touched.
 */
using UnityEngine;

public class LevelButton : SpriteButton
{
	private TextMesh _textMesh;
	private SpriteWrapperBase _spriteBox;
	private SpriteWrapperBase _spriteLock;

	private int _levelNumber;
	private bool _isLocked;

	public int LevelNumber
	{
		get { return _levelNumber; }
	}

	public bool IsLocked
	{
		get { return _isLocked; }
	}

	/// <summary>
	/// Needs Awake to have run, since Awake finds the text and lock children used here. A locked
	/// button hides both the base sprite and the number.
	/// </summary>
	public void Init(int levelNumber, bool isLocked)
	{
		_isLocked = isLocked;
		_levelNumber = levelNumber;

		if (_isLocked)
		{
			SpriteHelper.SetVisible(_sprite.gameObject, false);
			_textMesh.gameObject.active = false;
			_spriteLock.gameObject.active = true;
		}
		else
		{
			_spriteLock.gameObject.active = false;
			_textMesh.text = levelNumber.ToString();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		_textMesh = GetComponentInChildren<TextMesh>();
		_spriteLock = SpriteWrapperBase.Get(SpriteHelper.GetChild(gameObject, "SpriteLock"));
	}

	private SpriteWrapperBase GetActiveSprite()
	{
		return _isLocked ? _spriteLock : _sprite;
	}

	protected override void Update()
	{
		base.Update();
		// The alpha follows the base class's touch flag every frame.
		GetActiveSprite().Alpha = _isTouching ? 0.6f : 1;
	}
}
