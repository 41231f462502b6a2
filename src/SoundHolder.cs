using UnityEngine;

/// <summary>
/// The sound sets of a character, weapon or projectile.
/// </summary>
public class SoundHolder : MonoBehaviour
{
	public AudioClip[] hitSounds;
	public AudioClip[] attackSounds;
	public AudioClip[] deathSounds;
	public AudioClip[] specialSounds;
}
