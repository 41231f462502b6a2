/*
 * Fades a beam object over its life: its colour moves from startColor toward fadeColor, alpha
 * falls to zero, width shrinks while length stays, and the object is destroyed when life runs out.
 */
using UnityEngine;

public class TracerBeam : MonoBehaviour {
	public Color fadeColor = Color.yellow;
	protected Color startColor = Color.white;
	protected Vector3 startScale = Vector3.one;
	public float scaleAlpha = 0.6f;

	public float life = 0.2f;
	protected float maxLife = 0.2f;

	// Use this for initialization
	void Start () {
		maxLife = life;
		startScale = transform.localScale;
		SetColor(1f);
	}

	public void SetColor(Color color){
		fadeColor = color;
	}

	protected void SetColor(float m){
		renderer.material.SetColor("_Color", new Color(
			Mathf.Lerp(fadeColor.r, startColor.r, m),
			Mathf.Lerp(fadeColor.g, startColor.g, m),
			Mathf.Lerp(fadeColor.b, startColor.b, m),m*scaleAlpha));
	}
	
	// Update is called once per frame
	void Update () {
		life-= Time.deltaTime;
		if(life > 0){
			float mixer = life / maxLife;
			SetColor(mixer);
			// mixer runs from 1 to 0, so the cross-section shrinks from full size to 33.3%, e.g.
			// 0.6665 at the halfway point.
			float scalar = 0.333f+mixer*0.667f;
			transform.localScale = new Vector3(startScale.x*scalar, startScale.y*scalar, startScale.z);
		}else
			Destroy(gameObject);
	}
}
