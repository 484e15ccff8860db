/*
 * Gives this object's renderer a random opaque _Color through a MaterialPropertyBlock, which
 * overrides the color on this renderer only without creating a new material. Both color methods do
 * the same, and Start must run first to create the block.
 */
using UnityEngine;

public class TestChangeColor : MonoBehaviour
{
		private MaterialPropertyBlock block;
		public bool ignoreUI;

		void Start()
		{
				block = new MaterialPropertyBlock();
		}

		public void ButtonClick()
		{
				Debug.Log( "Button Click");
		}
		public void ChengeColor()
		{
				Debug.Log( "OnClick");
				block.SetColor( "_Color", new Color(Random.value, Random.value, Random.value, 1f));
				GetComponent<Renderer>().SetPropertyBlock( block);
		}
		public void PressHoldColor()
		{
				Debug.Log( "PressHold");
				block.SetColor( "_Color", new Color(Random.value, Random.value, Random.value, 1f));
				GetComponent<Renderer>().SetPropertyBlock( block);
		}
}
