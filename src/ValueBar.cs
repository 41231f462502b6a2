/*
 * Draws a horizontal bar for a value between 0 and 1, with trailing gain and loss segments.
 * Setting Value moves the value and grows the gain or loss segment by the change, after a short
 * delay before it shrinks. Each LateUpdate shrinks those segments by 0.5 per second, lays out the
 * three sprites through SetSprites, and can flash the edge sprite when the value is low. Start
 * sizes the bar to half the UI camera's visible width, so a UI camera must be assigned or found
 * under the name "UI Camera".
 */
using UnityEngine;

public class ValueBar : MonoBehaviour {
	
	const float spriteLeftPixel = 4;
	const float spriteValuePixelWidth = 504;
	/// <summary>
	/// The value region starts 4 pixels into a 512-pixel texture and is 504 pixels wide. Start
	/// scales these figures into world units.
	/// </summary>
	const float texturePixelWidth = 512;

	protected float _value = 1;
	protected float _loss;
	protected float _gain;
	protected float lossDelay;
	protected float gainDelay;
	public bool flashWhenLow;

	protected Color edgeSpriteColor;
	protected int flashCount;
	protected float flashCounter;
	
	public Camera uiCamera;
	public Sprite valueSprite;
	public Sprite lossSprite;
	public Sprite gainSprite;
	public Sprite backgroundSprite;
	public Sprite backgroundEdgeSprite;
	protected float spriteY;
	protected float spriteZ;

	Vector3 minUIPoint;
	Vector3 maxUIPoint;
	
	protected float spriteValueWidth = 100;
	protected float spriteValueX = 1;

	public float Value
	{
		get
		{
			return _value;
		}
		set
		{
			float adjValue = Mathf.Clamp01(value);
			// Going from 0.5 to 0.8 gives a diff of 0.3. Since 0.3 exceeds 0.3 × a gain of 0,
			// gainDelay restarts at 0.2 and the gain becomes 0.3.
			float diff = adjValue - _value;
			if (diff > 0)
			{
				if (_loss > 0)
				{
					_loss = Mathf.Clamp01(_loss - diff);
				}
				// The delay restarts only when the change exceeds 30% of the segment already
				// shown.
				if (diff > _gain * 0.3f)
				{
					gainDelay = 0.2f;	
				}
				_gain += diff;
			}
			if (diff < 0)
			{
				if (_gain > 0)
				{
					_gain = Mathf.Clamp01(_gain + diff);
				}
				if (-diff > _loss * 0.3f)
				{
					lossDelay = 0.25f;
				}
				_loss -= diff;
			}
			// Equals adjValue, since diff was taken from it.
			_value = Mathf.Clamp01(_value + diff);
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		if (uiCamera == null)
		{
			GameObject camObject = GameObject.Find("UI Camera");
			if (camObject != null)
			{
				uiCamera = camObject.camera; 
			}
			else
			{
				Debug.LogError("NO UI CAMERA!!");
			}
		}

		if (uiCamera != null)
		{
			minUIPoint = uiCamera.ScreenToWorldPoint(new Vector3(0, 0, 1));
			maxUIPoint = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 1));
			
			float parentHalfWidth = (maxUIPoint.x - minUIPoint.x) / 2;
			backgroundSprite.SetSize(parentHalfWidth, backgroundSprite.height);
			backgroundEdgeSprite.SetSize(parentHalfWidth, backgroundSprite.height);
			// A half width of 10 gives an offset of about 0.078 and a value width of about 9.84.
			spriteValueX = spriteLeftPixel / texturePixelWidth * parentHalfWidth;
			spriteValueWidth = spriteValuePixelWidth / texturePixelWidth * parentHalfWidth;

			spriteY = valueSprite.transform.localPosition.y;
			spriteZ = valueSprite.transform.localPosition.z;
			valueSprite.transform.localPosition = new Vector3(spriteValueX, spriteY, spriteZ);

			Debug.Log("spriteValueWidth " + spriteValueWidth);
		}
		else
		{
			Debug.LogError("CANNOT SET UI !!");
		}
		// Keeps the original edge colour so flashing can restore it.
		edgeSpriteColor = backgroundEdgeSprite.color;
	}

	protected void SetSprites()
	{
		float gainWidth = _gain * spriteValueWidth;
		// The gain is drawn inside the value. With a width of 10, a value of 0.8 and a gain of
		// 0.3, the gain is 3 wide and the value part 5. The loss is then capped at 10 - 5 - 3 = 2.
		float valueWidth = _value * spriteValueWidth - gainWidth;
		float lossWidth = Mathf.Clamp(_loss * spriteValueWidth, 0, spriteValueWidth - valueWidth - gainWidth);
		valueSprite.SetSize(valueWidth, valueSprite.height);
		gainSprite.transform.localPosition = new Vector3(spriteValueX + valueWidth, spriteY, spriteZ);
		gainSprite.SetSize(gainWidth, gainSprite.height);
		lossSprite.transform.localPosition = new Vector3(spriteValueX + valueWidth + gainWidth, spriteY, spriteZ);
		lossSprite.SetSize(lossWidth, lossSprite.height);

	}

	void LateUpdate()
	{
		float dt = Time.deltaTime;
		if (_loss > 0)
		{
			if (lossDelay > 0)
			{
				lossDelay -= dt;
			}
			else
			{
				// Drains at 0.5 per second, so a loss of 0.3 clears in 0.6 seconds once its delay
				// ends.
				_loss = Mathf.Clamp01(_loss - 0.5f * dt);
			}
		}
		if (_gain > 0)
		{
			if (gainDelay > 0)
			{
				gainDelay -= dt;
			}
			else
			{
				_gain = Mathf.Clamp01(_gain - 0.5f * dt);
			}
		}
	
		SetSprites();

		if (flashWhenLow)
		{
			if (_value < 0.22f)
			{
				flashCounter += dt;
				// About 30 toggles per second below 0.22. An even count restores the original
				// colour and an odd count sets black.
				if (flashCounter > 0.0334f)
				{
					flashCounter -= 0.0334f;
					flashCount++;
					if (flashCount % 2 == 0)
					{
						backgroundEdgeSprite.SetColor(edgeSpriteColor);
					}
					else
					{
						backgroundEdgeSprite.SetColor(Color.black);
					}
				}
			}
			else
			{
				backgroundEdgeSprite.SetColor(edgeSpriteColor);
			}
		}
	}


}
