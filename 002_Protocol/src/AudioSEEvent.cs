/*
 * Forwards the given name to AudioManager.f_PlaySE with 1f as the second argument.
 */
using UnityEngine;

public class AudioSEEvent : MonoBehaviour
{
		public void SEEvent( string _name)
		{
				AudioManager.f_PlaySE( _name, 1f);
		}
}
