using UnityEngine;

/// <summary>
/// Screen shake. Shakes the head, and also gives the illusion of headbob.
/// The argument m (for Multiplier) is a value of distance, in feet probably.
/// It is attenuated by a distance from the shake root, so it's distance from
/// the viewer, if the shake were 'spawned' from that position.
/// </summary>
public class ScreenShake : MonoBehaviour {
	/**
	 * What's to note here, is that as the distance from the screen gets larger,
	 * it needn't shake as much, because the screen is larger, and it's normal
	 * to not get almost everything on the screen.
	 */

	/// <summary>
	/// The center position.
	/// </summary>
	protected Vector3 centerPos;
	/// <summary>
	/// The sin Y rate.
	/// </summary>
	protected static float sinYRate;
	/// <summary>
	/// The sin X rate.
	/// </summary>
	protected static float sinXRate = 0;
	/// <summary>
	/// The sin X counter.
	/// </summary>
	protected static float sinXCounter;
	/// <summary>
	/// The sin Y counter.
	/// </summary>
	protected static float sinYCounter;

	/// <summary>
	/// The shake strength.
	/// </summary>
	protected static float shakeM;
	/// <summary>
	/// The instance.
	/// </summary>
	protected static ScreenShake instance;

	/// <summary>
	/// The head bob counter.
	/// </summary>
	protected static float headBobCounter;
	/// <summary>
	/// The head bob strength.
	/// </summary>
	protected static float headBobM;
	/// <summary>
	/// If we are headbobbing.
	/// </summary>
	private static bool headBobOn;
	/// <summary>
	/// The speed to headbob.
	/// </summary>
	protected static float headBobSpeed;

	/// <summary>
	/// Turn on and off headbob.
	/// </summary>
	/// <param name='on'>
	/// If we're on or off.
	/// </param>
	/// <param name='speed'>
	/// The speed of the bob.
	/// </param>
	public static void HeadBob(bool on, float speed) {
		// The bob counter is reset only when bob was off, so turning it on again restarts the
		// phase.
		if (!headBobOn) {
			headBobCounter = 0;
		}
		headBobSpeed = speed;
		headBobOn = on;
	}

	/// <summary>
	/// Shake the specified shake considering the specified Multiplier and
	/// distance Multipliers.
	/// </summary>
	/// <param name='m'>
	/// The shake based on distance.
	/// </param>
	/// <param name='xM'>
	/// The x distance Multiplier.
	/// </param>
	/// <param name='yM'>
	/// The y distance Multiplier.
	/// </param>
	public static void Shake(float m, float xM, float yM) {
		shakeM = m;

		// Oscillation rate is 55 to 88 radians per second scaled by the axis multiplier; it decays
		// in LateUpdate.
		sinXRate = (55 + Random.value * 33) * xM;
		sinYRate = (55 + Random.value * 33) * yM;
		sinXCounter = (Mathf.PI * 2) + Mathf.PI * xM;
		sinYCounter = (Mathf.PI * 2) + Mathf.PI * yM;
	}
	/// <summary>
	/// Shake the specified m, xM and yM from a certain world position.
	/// </summary>
	/// <param name='m'>
	/// Shake Multiplier.
	/// </param>
	/// <param name='xM'>
	/// The x distance Multiplier.
	/// </param>
	/// <param name='yM'>
	/// The y distance Multiplier.
	/// </param>
	/// <param name='pos'>
	/// Pos.
	/// </param>
	public static void Shake(float m, float xM, float yM, Vector3 pos) {
		if (instance != null) {
			// Strength falls linearly to zero at 80 units; a shake from farther away is ignored,
			// and the running one goes on.
			float distEfficacy = 1 - (instance.transform.position - pos).magnitude
				/ 80;
			if (distEfficacy <= 0) {
				return;
			}
			shakeM = m * distEfficacy;
			
			sinXRate = (55 + Random.value * 33) * xM;
			sinYRate = (55 + Random.value * 33) * yM;
			sinXCounter = Random.value * (Mathf.PI * 2);
			sinYCounter = Random.value * (Mathf.PI * 2);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
		// Lookup tables are set up before any SimpleMath.Sin call in LateUpdate.
		SimpleMath.SetupLookupTables();
		instance = this;
		centerPos = transform.localPosition;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		centerPos = transform.localPosition;
	}

	/// <summary>
	/// Procedure to do after all scripts have update ran. Updates the shake.
	/// </summary>
	void LateUpdate () {
		// Capped at about 1/30 s so a hitch cannot jump the shake phase.
		float dt = Mathf.Clamp(Time.deltaTime, 0, 0.0334f);
		headBobM = Mathf.Lerp(headBobM, headBobOn ? 1 : 0,
			Time.deltaTime * 6);
		headBobCounter += Time.deltaTime * headBobSpeed;
		float headBobAdd = SimpleMath.Sin(headBobCounter) * headBobM;

		sinXCounter += sinXRate * dt;
		sinYCounter += sinYRate * dt;
		// The rates decay by about 4 per second, so the oscillation slows down.
		sinXRate *= (1 - dt * 4);
		sinYRate *= (1 - dt * 4);
		if (shakeM > 0) {
			// Strength drains 2 per second. For example, a shake of 1 lasts half a second.
			shakeM -= dt * 2;
			if (shakeM <= 0) {
				shakeM = 0;
			}
			// The position eases toward the shaken target instead of snapping, which smooths the
			// random phases.
			transform.localPosition = Vector3.Lerp(
				transform.localPosition,
				new Vector3(centerPos.x + SimpleMath.Sin(sinXCounter)
				* shakeM * 0.6f,
				centerPos.y + SimpleMath.Sin(sinYCounter) * shakeM * 0.6f,
				centerPos.z), dt * 25);
		} else {
			// With shakeM at or below zero, the offset is zero or opposite to the wave.
			transform.localPosition = new Vector3(centerPos.x
				+ SimpleMath.Sin(sinXCounter) * (shakeM) * 0.3f,
				centerPos.y + SimpleMath.Sin(sinYCounter) * (shakeM) * 0.3f,
				centerPos.z);
		}
	}
}
