using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple decal system. Adds decals.
/// </summary>
public class SimpleDecalSystem : MonoBehaviour {

	/// <summary>
	/// The decal bullet hole.
	/// </summary>
	public SimpleDecal decalBulletHole;
	/// <summary>
	/// The decal flare hole.
	/// </summary>
	public SimpleDecal decalFlareHole;
	/// <summary>
	/// The decal max.
	/// </summary>
	public int decalMax = 250;

	/// <summary>
	/// The decals.
	/// </summary>
	protected static List<SimpleDecal> decals = new List<SimpleDecal>();
	/// <summary>
	/// The instance.
	/// </summary>
	protected static SimpleDecalSystem instance;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake() {
		// A new list on each Awake drops entries from a previous scene.
		decals = new List<SimpleDecal>();
		instance = this;
	}

	/// <summary>
	/// Gets the appropriate decal prefab from the type.
	/// </summary>
	/// <returns>
	/// The decal prefab.
	/// </returns>
	/// <param name='decalType'>
	/// Type.
	/// </param>
	public SimpleDecal GetDecalPrefab(DecalType decalType) {
		switch (decalType) {
		case DecalType.GlowHole:
			return decalFlareHole;
		case DecalType.BulletHole:
		// Unknown types fall back to the bullet hole.
		default:
			return decalBulletHole;
		}
	}

	/// <summary>
	/// Adds the decal.
	/// </summary>
	/// <param name='hit'>
	/// Hit.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='color'>
	/// Color.
	/// </param>
	/// <param name='fadeColor'>
	/// Fade color.
	/// </param>
	public static void AddDecal(RaycastHit hit, DecalType type, Color color, Color fadeColor) {
		// Only logs; the following line still dereferences instance.
		if (instance == null) {
			Debug.LogError("No Decal System");
		}
		SimpleDecal decal =
			Instantiate(instance.GetDecalPrefab(type)) as SimpleDecal;
		decal.transform.position = hit.point;
		// Faces the decal into the surface, along the reverse of the normal.
		decal.transform.LookAt(hit.point - hit.normal, Vector3.up);
		decal.SetColor(color, fadeColor);
		AddDecal(decal);
	}

	/// <summary>
	/// Adds the decal.
	/// </summary>
	/// <param name='hit'>
	/// Hit.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static void AddDecal(RaycastHit hit, DecalType type) {
		if (instance == null) {
			Debug.LogError("No Decal System");
		}
		SimpleDecal decal =
			Instantiate(instance.GetDecalPrefab(type)) as SimpleDecal;
		decal.transform.position = hit.point;
		decal.transform.LookAt(hit.point - hit.normal, Vector3.up);
		AddDecal(decal);
	}

	/// <summary>
	/// Adds a decal. Circumnavigates need to handle lists.
	/// </summary>
	/// <param name='decal'>
	/// Decal.
	/// </param>
	public static void AddDecal(SimpleDecal decal) {
		decals.Add(decal);
	}

	/// <summary>
	/// Removes a decal.
	/// </summary>
	/// <param name='decal'>
	/// Decal.
	/// </param>
	public static void RemoveDecal(SimpleDecal decal) {
		decals.Remove(decal);
		decal.DestroySelf();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// Removes the oldest decal at most once per frame, so a burst over the cap drains
		// gradually.
		if (decals.Count > decalMax) {
			decals[0].DestroySelf();
			decals.RemoveAt(0);
		}
	}
}
