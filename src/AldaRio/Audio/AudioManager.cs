using System;
using UnityEngine;

namespace AldaRio.Audio {
public enum AudioTag {
	PICK,
	PERFECT
}

/// <summary>
/// Plays the clip set for a tag on its AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour {
	[Serializable]
	public struct TaggedClip {
		public AudioTag Tag;
		public AudioClip Clip;
	}

	[SerializeField] private AudioSource audioSource;
	[SerializeField] private TaggedClip[] clips;

	private static AudioManager instance;

	private void Awake() {
		instance = this;
	}

	public static void PlayAudio(AudioTag tag) {
		// A scene without an AudioManager plays nothing.
		if (instance == null) return;

		foreach (var taggedClip in instance.clips) {
			if (taggedClip.Tag != tag) continue;
			instance.audioSource.clip = taggedClip.Clip;
			instance.audioSource.Play();
			return;
		}
	}
}
}
