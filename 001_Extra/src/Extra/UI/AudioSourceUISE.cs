/*
 * Plays the attached AudioSource's clip once after delay seconds at the shared UI sound-effect
 * volume, then destroys its own GameObject once the clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	public class AudioSourceUISE : MonoBehaviour
	{
		public float delay;

		IEnumerator Start()
		{
			yield return new WaitForSeconds( delay );

			AudioSource _audioSource = GetComponent< AudioSource >();

			_audioSource.volume = UISystem.seVolume;
			_audioSource.PlayOneShot( _audioSource.clip );

			yield return new WaitForSeconds( _audioSource.clip.length );
			Destroy( gameObject );
		}
	}
}
