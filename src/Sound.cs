using UnityEngine;

public static class Sound
{
	/// <summary>
	/// Plays one clip of the set, picked at random, at that position; an empty set plays nothing.
	/// </summary>
	public static void PlaySoundEffect(AudioClip[] clips, float volume, Vector3 position)
	{
		if (clips == null || clips.Length == 0)
		{
			return;
		}
		AudioSource.PlayClipAtPoint(clips[Random.Range(0, clips.Length)], position, volume);
	}
	
	/// <summary>
	/// Plays the level's music (the object named Music) from its start.
	/// </summary>
	public static void RestartMusic()
	{
		GameObject music = GameObject.Find("Music");
		if (music != null)
		{
			music.audio.Stop();
			music.audio.Play();
		}
	}
}
