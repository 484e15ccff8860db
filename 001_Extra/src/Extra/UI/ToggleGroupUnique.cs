/*
 * Holds a keyed list of Toggles and finds the toggle that is on as an index, key or reference.
 * Each lookup scans in order and returns the first entry that is on, or -1, an empty string or
 * null when none is. Changing selection by key, index or offset only sets the chosen toggle's isOn
 * to true; nothing here turns the others off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Extra.UI {
	/// <summary>
	/// ToggleGroup排他制御拡張
	/// 
	/// デフォルトのToggleGroupに無い機能を補完する
	/// 具体的にはステート変更イベント、現在トグル取得、index指定でのステート変更
	/// </summary>
	[RequireComponent(typeof(ToggleGroup))]
	public class ToggleGroupUnique : MonoBehaviour {
		[System.Serializable]
		public class Data {
			public Toggle toggle = null;
			public string key = string.Empty;

			public Data(string _key = "", Toggle _toggle = null) {
				key = _key;
				toggle = _toggle;
			}
		}

		public ToggleGroup toggleGroup = null;
		public List<Data> toggles = new List<Data>(new Data[] { new Data("0", null) });

		public int currentIndex { get {
				for (int i = 0; i < toggles.Count; ++i) {
					if ((toggles[i] != null) && (toggles[i].toggle != null) && toggles[i].toggle.isOn) {
						return i;
					}
				}
				return -1;
			}
		}
		public string currentKey { get {
				for (int i = 0; i < toggles.Count; ++i) {
					if ((toggles[i] != null) && (toggles[i].toggle != null) && toggles[i].toggle.isOn) {
						return toggles[i].key;
					}
				}
				return string.Empty;
			}
		}
		public Toggle currentToggle { get {
				for (int i = 0; i < toggles.Count; ++i) {
					if ((toggles[i] != null) && (toggles[i].toggle != null) && toggles[i].toggle.isOn) {
						return toggles[i].toggle;
					}
				}
				return null;
			}
		}


		/// <summary>
		/// Reset
		/// </summary>
		public void Reset() {
			toggleGroup = GetComponent<ToggleGroup>();
		}

		// Use this for initialization
		void Start() {
		}

		public bool Contains(string _key) {
			for (int i = 0; i < toggles.Count; ++i) {
				if (toggles[i].key == _key) {
					return true;
				}
			}
			return false;
		}
		public bool Contains(int _index) {
			return (0 <= _index) && (_index < toggles.Count);
		}
		public void Change(string _key) {
			if (enabled) {
				for (int i = 0; i < toggles.Count; ++i) {
					// The first entry with a matching key wins; an unknown key, or a disabled
					// component, does nothing.
					if (toggles[i].key == _key) {
						toggles[i].toggle.isOn = true;
						return;
					}
				}
			}
		}
		public void Change(int _index) {
			if (enabled) {
				if ((0 <= _index) && (_index < toggles.Count)) {
					toggles[_index].toggle.isOn = true;
					return;
				}
			}
		}
		public void Rotate(int _offset) {
			// Wraps around: with 4 toggles, current 0 and offset -1 give (0-1+4)%4 = 3. With none
			// on, currentIndex is -1, so offset +1 selects index 0.
			Change((currentIndex + _offset + toggles.Count) % toggles.Count);
		}
	}
}
