/*
 * Drives a column of 17 lamp sprites that display the level's Power. The constructor clones the
 * scene's lamp00 sprite into the other lamps. Update eases a shown value toward Power and sets
 * each lamp's alpha from it; it also asks for game over once Power reaches 100.
 */
using UnityEngine;

public class Lamps
{
	const int IMAGE_LAMPS_COUNT = 12;
	const int LAMPS_COUNT = 17;

	float _dtPower = 1;
	bool _blink;
	float _dtAlpha;
	Level _level;
	float _showedPower;
	SpriteWrapperBase[] _lamps = new SpriteWrapperBase[LAMPS_COUNT];
	
	public Lamps(Level level)
	{
		_level = level;
		CreateLamps();
		_dtAlpha = 119.99999f;
	}

	
	int GetImageIndex(int lampIndex)
	{
		// Spreads 17 lamps over 12 images. Lamp 8 gives 8*11/16 = 5.5, which rounds to 6; lamp 16
		// gives 11.
		return Mathf.RoundToInt(lampIndex * (IMAGE_LAMPS_COUNT - 1) / (float)(LAMPS_COUNT - 1));
	}

	void CreateLamps()
	{
		_lamps[0] = new SpriteWrapperBase();
		_lamps[0].Init(GameObject.Find("lamp00"));		
		
		int depth = (int)_lamps[0].gameObject.transform.position.z;
		_lamps[0].Depth = depth;
		
		for (int i = 1; i < LAMPS_COUNT; i++)
		{
			_lamps[i] = PlatformDependent.CreateSpriteByPrefab(_lamps[0].gameObject);
			int frameIndex = _lamps[0].GetEx2dSprite().atlas.GetIndexByName("lamps_" + GetImageIndex(i));

			_lamps[i].gameObject.transform.parent = _lamps[0].gameObject.transform.parent;
			_lamps[i].FrameIndex = frameIndex;
			_lamps[i].X =  _lamps[0].X;
			_lamps[i].Y = _lamps[0].Y + (i * 21);
			
			_lamps[i].Depth = depth;		
		}				
	}

	public void Destroy()
	{
		foreach(SpriteWrapperBase lampWrapper in _lamps)
		{
			GameObject.Destroy(lampWrapper.gameObject);
		}
	}

	void SetLampAlpha(int lampIndex, float alpha)
	{
		SpriteWrapperBase lampWrapper = _lamps[lampIndex];
		Color color = lampWrapper.GetEx2dSprite().color;
		color.a = alpha;
		lampWrapper.GetEx2dSprite().color = color;
	}

	public void Clear()
	{
		_showedPower = 0f;
		_blink = false;
	}
	
	public void Update()
	{
		float power = _level.Power;

		// The shown value moves at most _dtPower per call toward Power and never overshoots it.
		if (power > _showedPower)
		{			
			_showedPower = Mathf.Clamp(_showedPower + _dtPower, 0f, power);
		}

		if (power < _showedPower)
		{
			_showedPower = Mathf.Clamp(_showedPower - _dtPower, power, 200f);
		}

		if (power >= 100)
		{
			_level.LevelManager.TryGameOver();
		}
		
		// Example: a shown power of 50 gives pow 85. Lamp 8 has bias 5 and is fully lit, lamp 9
		// has bias -5 and alpha 0.5, and lamp 10 has bias -15 and stays dark. A shown power of 100
		// lights all 17.
		float pow = _showedPower / 10 * LAMPS_COUNT;
		
		for(int i = 1; i <= LAMPS_COUNT; i++)
		{
			float alpha = 0;
			float bias = pow - i * 10;

			if (bias >= -3)
			{
				alpha = 1;
			}
			else if (bias <= -10)
			{
				alpha = 0;
			}
			else
			{
				alpha = 1 - (-bias / 10);
			}

			SetLampAlpha(i-1, alpha);
		}
	}
}
