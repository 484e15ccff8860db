/*
 * Instantiates a copy of the assigned AudioSource's game object, skipping when none is assigned or
 * the flag is false.
 */
namespace Extra.UI {
	using UnityEngine;
	
	public class AudioSourcePlay : MonoBehaviour {
		public AudioSource audioSource;

		public void Play(bool _playflag) {
			if (audioSource && _playflag) {
				var go = Instantiate<GameObject>(audioSource.gameObject);
			}
		}

		public void Play() {
			if (audioSource) {
				var go = Instantiate<GameObject>(audioSource.gameObject);
			}
		}
	}
}
