using UnityEngine;

public class DE_Time : MonoBehaviour {

	public float lifeTime = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down in seconds of scaled time, so pausing time scale also pauses the lifetime.
		lifeTime -= Time.deltaTime;
		if (lifeTime < 0.0f) {
			Destroy (gameObject);
		}
	}
}
