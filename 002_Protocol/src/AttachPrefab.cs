/*
 * Creates a child GameObject under this component, either by instantiating an assigned prefab or
 * by loading one through AssetLoader from a path, and hands it to callers once it exists. Awake
 * attaches when doAttach is set; otherwise f_Attach must be called. A callback that asks before
 * the child exists is stored and fired once when the child is attached.
 */
using UnityEngine;
using System;
public class AttachPrefab : MonoBehaviour
{
		public string attachName;
		public LoadTarget target;
		public bool doAttach = true;
		public GameObject o_prefab;
		public string pathPrefab;
		GameObject o_attachObject;
		Action<GameObject> callback;

		public GameObject attachObject { get { return o_attachObject; } }

		/// <summary>
		/// Runs the callback at once if the child exists; otherwise keeps it as the single pending
		/// callback, replacing any one stored earlier.
		/// </summary>
		public void f_GetAttachObject(Action<GameObject> _callback)
		{
				if( o_attachObject != null)
						_callback( o_attachObject);
				else
						callback = _callback;
		}
		public void f_GetAttachComponent<T>(Action<T> _callback)
		where T : MonoBehaviour
		{
				if( o_attachObject != null)
						_callback( o_attachObject.GetComponent<T>());
				else
						f_GetAttachObject( (GameObject _obj) => _callback( _obj.GetComponent<T>()));
		}
		public void f_Attach()
		{
				switch( target) {
						case LoadTarget.Prefab:
								f_AttachGameObject( o_prefab);
								break;
						case LoadTarget.Path:
								f_LoadGameObject( pathPrefab);
								break;
				}
		}
		void Awake()
		{
				if( doAttach)
						f_Attach();
		}
		void f_AttachGameObject( GameObject _obj)
		{
				// A null source returns here and leaves any pending callback waiting.
				if( _obj == null)
						return;
				o_attachObject = GameObject.Instantiate( _obj) as GameObject;
				if( !string.IsNullOrEmpty(attachName)) {
						o_attachObject.name = attachName;
				} else {
						// Unity appends "(Clone)" to instantiated names; stripping it keeps the
						// prefab's own name.
						o_attachObject.name = o_attachObject.name.Replace( "(Clone)", string.Empty);
				}
				o_attachObject.layer = gameObject.layer;
				o_attachObject.transform.SetParent( transform);
				// Reset after SetParent so the child sits at the parent's origin at unit scale.
				o_attachObject.transform.localScale = Vector3.one;
				o_attachObject.transform.localPosition = Vector3.zero;
				o_attachObject.SetActive( true);
				if( callback != null) {
						callback( o_attachObject);
						callback = null;
				}
		}
		void f_LoadGameObject( string _path)
		{
				if( string.IsNullOrEmpty( _path))
						return;
				// If the loaded asset is not a GameObject, the cast yields null and
				// f_AttachGameObject returns without attaching.
				AssetLoader.f_Load( _path, (UnityEngine.Object _obj) => f_AttachGameObject( _obj as GameObject),
						typeof(GameObject),
						AssetLoader.Target.Auto);
		}
		public enum LoadTarget {
				Prefab,
				Path
		}
}
