// Stand-in for SpriteManager's Sprite (global namespace): a quad's size, colour and texture window.
using UnityEngine;

public class Sprite : MonoBehaviour
{
	public float width = 1f;
	public float height = 1f;
	public Color color = Color.white;
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions = new Vector2(64f, 64f);

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetColor(Color color)
	{
		this.color = color;
	}

	public void SetLowerLeftPixel(float x, float y)
	{
		lowerLeftPixel = new Vector2(x, y);
	}
}
