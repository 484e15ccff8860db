using UnityEngine;
public class ParticleAlpha : MonoBehaviour {

	public float _alpha = 1.0f;

	private Color _color;

	// Use this for initialization
	void Start () {
		
	}

	
	// Update is called once per frame
	void Update () {

		// Reading and writing the whole start colour back keeps its RGB and changes only alpha,
		// reapplied every frame so animated _alpha values take effect.
		_color = GetComponent<ParticleSystem> ().startColor;
		_color.a = _alpha;
		GetComponent<ParticleSystem> ().startColor = _color;
	}
}
