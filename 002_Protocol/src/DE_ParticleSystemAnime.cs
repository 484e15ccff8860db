/*
 * While active, copies startSize to the ParticleSystem's start size every frame, so animating the
 * field resizes new particles.
 */
using UnityEngine;

public class DE_ParticleSystemAnime : MonoBehaviour {

	public bool active = true;
	new ParticleSystem particle;
	public float startSize;

	void Awake(){
		particle = GetComponent<ParticleSystem>();
	}

	void Update () {
		if(active){
			particle.startSize = startSize;
		}
	}
}
