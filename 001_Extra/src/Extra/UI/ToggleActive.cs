using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Extra.UI {
	/// <summary>
	/// トグルのステータスによってアクティブを切り替える
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ToggleActive : MonoBehaviour {
		public Toggle toggle = null;
		public List<GameObject> onActives = new List<GameObject>();
		public List<GameObject> offActives = new List<GameObject>();

		private void Reset() {
			toggle = GetComponent<Toggle>();
		}

		/// <summary>
		/// Called in Awake so the objects are set before any Start; toggle must already be
		/// assigned.
		/// </summary>
		private void Awake() {
			toggle.onValueChanged.AddListener(OnValueChanged);
			OnValueChanged(toggle.isOn);
		}

		// Use this for initialization
		void Start() {
		}

		/// <summary>
		/// Called when the value changed.
		/// </summary>
		/// <param name="_flag">If set to <c>true</c> _flag.</param>
		public void OnValueChanged(bool _flag) {
			// One object in both lists ends up following offActives, since that list is applied
			// last.
			for (int i = 0; i < onActives.Count; ++i) {
				if (onActives[i] != null) {
					onActives[i].SetActive(_flag);
				}
			}
			for (int i = 0; i < offActives.Count; ++i) {
				if (offActives[i] != null) {
					offActives[i].SetActive(!_flag);
				}
			}
		}
	}
}
