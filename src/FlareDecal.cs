/*
 * Glowing decal that holds its glow color until remaining life falls below maxLife, then blends
 * its sprite toward fadeColor while fading it out. SetColor sets both colors and repaints the
 * sprite at once.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FlareDecal : SimpleDecal
{
    public Sprite glowSprite;
	
	public float life = 2.5f;
	public float maxLife = 1.5f;

	public Color glowColor = Color.yellow;
	public Color fadeColor = Color.red;
	
	protected override void Start()
	{
		base.Start();

		// A non-positive starting life is raised by 0.1, which makes the Update fade run only if
		// the result is positive.
		if(life <= 0)
		{
			life+= 0.1f;
			Debug.Log("Weird");
		}

	}

	public override void SetColor(Color c1, Color c2)
	{
		glowColor = c1;
		fadeColor = c2;
		glowSprite.SetColor(glowColor);
	}

	
	protected void Update()
	{
		if(life > 0)
		{
			life -= Time.deltaTime;
			
			if(life < maxLife)
			{
				float p = life/maxLife;
				// p runs from 1 to 0 over the last maxLife seconds. Alpha stays 1 until p reaches
				// 0.5 and then falls; life 0.375 of 1.5 gives p 0.25 and alpha 0.5.
				glowSprite.SetColor(new Color(Mathf.Lerp(fadeColor.r, glowColor.r, p), Mathf.Lerp(fadeColor.g, glowColor.g, p), Mathf.Lerp(fadeColor.b, glowColor.b, p), Mathf.Clamp01(p*2)));
			}
		}
	}


}
