/*
 * Plays clips found by name through two sources: music loops on one, one-shot effects go through
 * the other, and a stored mute flag applies to both. Every method goes through the instance set in
 * Awake, so none may run before the component wakes. Music pauses by fading its volume with a
 * tween keyed on the source; playing or unpausing stops that tween first, so a pending fade can't
 * pause the new music.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	// Plays the named clips: looping music on one source, effects on the other. Mute is kept in PlayerPrefs
	public class SoundManager : MonoBehaviour {

		public AudioClip[] clips;
		public AudioSource musicSource;
		public AudioSource sfxSource;

		private static SoundManager instance;
		private static string MUTE = "Mute";

		void Awake() {
			instance = this;
			SetSourcesMute(CheckisMute());
		}

		public static void PlayMusic(string name) {
			AudioSource music = instance.musicSource;
			Tween.Stop(music);
			music.clip = GetClip(name);
			music.loop = true;
			music.volume = 1;
			music.Play();
		}

		// Fades the music out, then pauses it
		public static void PauseMusic(float fade) {
			AudioSource music = instance.musicSource;
			Tween.Value(music, music.volume, 0, fade, value => music.volume = value, () => {
				music.Pause();
				music.volume = 1;
			});
		}

		public static void UnpauseMusic() {
			AudioSource music = instance.musicSource;
			Tween.Stop(music);
			music.volume = 1;
			music.UnPause();
		}

		public static void PlaySfx(string name) {
			instance.sfxSource.PlayOneShot(GetClip(name));
		}

		public static bool CheckisMute() {
			return PlayerPrefs.GetInt(MUTE, 0) == 1;
		}

		public static void SetMute() {
			PlayerPrefs.SetInt(MUTE, 1);
			SetSourcesMute(true);
		}

		public static void SetUnMute() {
			PlayerPrefs.SetInt(MUTE, 0);
			SetSourcesMute(false);
		}

		private static void SetSourcesMute(bool mute) {
			instance.musicSource.mute = mute;
			instance.sfxSource.mute = mute;
		}

		/// <summary>
		/// Array.Find gives null when no clip has the name.
		/// </summary>
		private static AudioClip GetClip(string name) {
			return System.Array.Find(instance.clips, clip => clip.name == name);
		}
	}
}
