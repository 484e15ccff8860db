/*
 * Test scene controller that adds and removes copies of an alpha and an opaque UI template under
 * the canvas, keeping each set of copies in a list whose count is shown in a counter text. Setting
 * test in the inspector runs one AlphaTween on testImage, and the other handlers log clicks or
 * label scroll pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Extra.UI;

public class Scene_TestUI : SceneMain
{
		public Canvas canvas;
		public Text alphaCounter;
		public Text opaqueCounter;
		public GameObject goAlpha;
		public GameObject goOpaque;
		public Image testImage;
		public bool test;

		public List<GameObject> goAlphaList = new List<GameObject>();
		public List<GameObject> goOpaqueList = new List<GameObject>();

		void Start ()
		{	
				alphaCounter.text = string.Empty + goAlphaList.Count;
				opaqueCounter.text = string.Empty + goOpaqueList.Count;
		}

		void Update ()
		{
				if( test) {
						test = false;

						AlphaTween.Begin( testImage.gameObject, 3f, 0f, 1f, 0f, Easing.Type.EaseOutQuad, Tweener.PlayStyle.Once);
				}
		}
		void Test(){ 
		}
		public void f_OnClick_Test()
		{
				Debug.Log( "OnClick Test");
		}
		public void f_OnClick_TweenFinished()
		{
				Debug.Log( "Tween Finished : " + Time.time);
		}
		public void f_OnClick_AddAlpha()
		{
				Debug.Log( "Add Alpha");
				var obj = GameObject.Instantiate( goAlpha) as GameObject;
				// Activated after copying so the template itself can stay inactive in the scene.
				obj.SetActive( true);
				obj.transform.SetParent( canvas.transform);
				// Scale is reset after parenting; alpha copies sit 100 units above the canvas
				// center while opaque ones go 300 below.
				obj.transform.localPosition = new Vector3(0f, 100f, 0f);
				obj.transform.localScale = Vector3.one;
				goAlphaList.Add( obj);
				alphaCounter.text = string.Empty + goAlphaList.Count;
		}
		public void f_OnClick_RemoveAlpha()
		{
				Debug.Log( "Remove Alpha");
				// Removal is last in, first out; with an empty list nothing happens.
				if( goAlphaList.Count > 0) {
						Destroy( goAlphaList[goAlphaList.Count-1]);
						goAlphaList.RemoveAt( goAlphaList.Count-1);
						alphaCounter.text = string.Empty + goAlphaList.Count;
				}
		}
		public void f_OnClick_AddOpaque()
		{
				Debug.Log( "Add Opaque");
				var obj = GameObject.Instantiate( goOpaque) as GameObject;
				obj.SetActive( true);
				obj.transform.SetParent( canvas.transform);
				obj.transform.localPosition = new Vector3(0f, -300f, 0f);
				obj.transform.localScale = Vector3.one;
				goOpaqueList.Add( obj);
				opaqueCounter.text = string.Empty + goOpaqueList.Count;
		}
		public void f_OnClick_RemoveOpaque()
		{
				Debug.Log( "Remove Opaque");
				if( goOpaqueList.Count > 0) {
						Destroy( goOpaqueList[goOpaqueList.Count-1]);
						goOpaqueList.RemoveAt( goOpaqueList.Count-1);
						opaqueCounter.text = string.Empty + goOpaqueList.Count;
				}
		}
		public void f_OnRefresh_ScrollPage(LayoutElementEco _elem)
		{
				// The element's panel needs a Text component; it shows the element's index.
				_elem.panel.GetComponent<Text>().text = "page " + _elem.index;
		}
}
