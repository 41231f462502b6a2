/*
 * Pooled light that Restart activates at a position and color. It then fades its intensity
 * linearly to zero over the given time and deactivates itself, so it can be reused.
 */
using UnityEngine;

public class FadeLight : MonoBehaviour {

	protected float life = 1f;
	protected float maxLife = 1f;
	
	void Start()
	{
		maxLife = life;
	}
	
	public void Restart(Vector3 pos, Color color, float time)
	{
		life = maxLife = time;
		gameObject.SetActive(true);
		light.color = color;
		transform.position = pos;
	}
	
	void Update () {
		life -= Time.deltaTime;
		if(life <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		
		light.intensity = life / maxLife;
	}
}
