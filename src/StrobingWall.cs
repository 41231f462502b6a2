/*
 * Strobes the wall between two materials on 0.0334-second ticks; each material2 tick also restarts
 * music, scatters particles and shakes the screen.
 */
using UnityEngine;

public class StrobingWall : MonoBehaviour {
	public Material material1;
	public Material material2;
	public Material materialOrig;
	protected float counter;
	protected int count;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		if (counter > 0.0334f) {
			count ++;
			counter -= 0.0334f;
			// End
			if ((count > 2) && (Random.value > 0.94f)) {
				// Pushing counter 1 to 13 seconds negative pauses the strobe that long before
				// ticks resume.
				counter -= 1 + Random.value * 12;
				renderer.material = materialOrig;
				count = 0;
			} else if ((count % 2) == 0) {
				renderer.material = material1;
			} else {
				renderer.material = material2;
				Sound.RestartMusic();
				RandomParticles.StrobeParticles();
				ScreenShake.Shake (1, 0.5f, 0.5f, transform.position);
			}
		}
	}
}
