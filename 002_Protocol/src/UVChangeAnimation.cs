using UnityEngine;

public class UVChangeAnimation : MonoBehaviour {

	public GameObject OBJ;
	public Vector2[] UVoffset;
	Renderer rend;

	// Use this for initialization
	void Start () {

		rend = OBJ.GetComponent<Renderer> ();

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Reached by name, such as from an animation event; _Num must be inside UVoffset. Through
	/// .material it changes this renderer's own material.
	/// </summary>
	void UVChangeNum(int _Num){
		rend.material.SetTextureOffset ("_MainTex", UVoffset[_Num]);
	}
}
