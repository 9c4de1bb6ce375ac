/*
 * Plays sound clips chosen by name through the AudioSource on its own object. The mute flag lives
 * in UserDataManager under key_mute, and Play checks it before anything else.
 */
using UnityEngine;

public class SoundManager : SoldeFen.SSingleton<SoundManager> {

	public AudioClip[] clips;
	AudioSource source;

	const string KEY_MUTE = "key_mute";
	public bool Mute {
		get {
			return UserDataManager.GetBool(KEY_MUTE, false);
		}
		set {
			UserDataManager.SetBool(KEY_MUTE, value);
		}
	}

	/// <summary>
	/// Plays the clip of that name, unless muted.
	/// </summary>
	public void Play(string name)
	{
		if (Mute) {
			return;
		}
		if (source == null) {
			// Looked up on first use and then kept.
			source = GetComponent<AudioSource>();
		}
		AudioClip clip = System.Array.Find(clips, c => c.name == name);
		if (clip != null) {
			source.PlayOneShot(clip);
		}
	}
}
