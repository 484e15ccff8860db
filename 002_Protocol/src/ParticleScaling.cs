using UnityEngine;

public class ParticleScaling : MonoBehaviour {

	public float _scale = 1.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Written every frame so an animated _scale keeps overriding the system's start size.
		GetComponent<ParticleSystem> ().startSize = _scale;
	
	}
}
