/*
 * Plays one clip picked at random from Clips on the given AudioSource, at a random pitch between
 * MinPitch and MaxPitch.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Selmetro/Audio Event")]
public class AudioEvent : ScriptableObject {
	public	AudioClip[]	Clips;
	[Range(0, 2)] public float MinPitch;
	[Range(0, 2)] public float MaxPitch;

	public void Play(AudioSource source) {
		int ln = Clips.Length;
		if(ln == 0) {
			return;
		}
		source.clip = Clips[UnityEngine.Random.Range(0, ln)];
		source.pitch = UnityEngine.Random.Range(MinPitch, MaxPitch);
		source.Play();
	}

	/// <summary>
	/// Returns the longest clip length in seconds, or 0 when Clips is empty.
	/// </summary>
	public float MaxPlayTime() {
		int ln = Clips.Length;
		float m = 0;
		for(int i = 0; i < ln; i++) {
			if(m < Clips[i].length) {
				m = Clips[i].length;
			}
		}
		return m;
	}
}
