using UnityEngine;

/// <summary>
/// Plays the looping music of the AudioSource on its object.
/// </summary>
public class MusicManager : MonoBehaviour {
	public bool IsMusicPlaying() {
		return GetComponent<AudioSource>().isPlaying;
	}
	
	public void PlayMusic() {
		GetComponent<AudioSource>().Play();
	}
}
