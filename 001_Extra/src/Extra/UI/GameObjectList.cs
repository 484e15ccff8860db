namespace Extra.UI {
	using System.Collections.Generic;
	using UnityEngine;
	
	/// <summary>
	/// ゲームオブジェクトリスト
	/// </summary>
	public class GameObjectList : MonoBehaviour {
		[System.Serializable]
		public class Data {
			public GameObject gameObject;
			public string key = string.Empty;
			
			public Data(string _key = "", GameObject _go = null) {
				key = _key;
				gameObject = _go;
			}
		}

		/// <summary>
		/// ゲームオブジェクトデータ
		/// </summary>
		public List<Data> gameObjects;

		/// <summary>
		/// 現在のインデックス
		/// </summary>
		[SerializeField]
		private int m_currentIndex = 0;


		/// <summary>
		/// New components start with one "None" entry that has no object.
		/// </summary>
		public GameObjectList() {
			gameObjects = new List<Data> {
				new Data("None")
			};
		}

		/// <summary>
		/// 現在のインデックス
		/// </summary>
		public int currentIndex {
			get {
				return m_currentIndex;
			}
			set {
				Change(value);
			}
		}

		/// <summary>
		/// 現在のキー
		/// </summary>
		public string currentKey {
			get {
				// Throws when the list is emptied and m_currentIndex is then out of range.
				return gameObjects[m_currentIndex].key;
			}
			set {
				// Unknown keys are ignored, so the current key stays unchanged.
				Change(value);
			}
		}


		void Start() {
		}

		/// <summary>
		/// 指定したキーがあるか
		/// </summary>
		/// <param name="_key"></param>
		/// <returns></returns>
		public bool Contains(string _key) {
			for (var i = 0; i < gameObjects.Count; ++i) {
				// The first matching key wins; Add refuses duplicates but the inspector can still
				// create them.
				if (gameObjects[i].key == _key) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 指定したインデックスがあるか
		/// </summary>
		/// <param name="_index"></param>
		/// <returns></returns>
		public bool Contains(int _index) {
			return 0 <= _index && _index < gameObjects.Count;
		}

		/// <summary>
		/// 指定したキーのゲームオブジェクトを返す
		/// </summary>
		/// <param name="_key"></param>
		/// <returns></returns>
		public GameObject Get(string _key) {
			for (var i = 0; i < gameObjects.Count; ++i) {
				if (gameObjects[i].key == _key) {
					return gameObjects[i].gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定したインデックスのゲームオブジェクトを返す
		/// </summary>
		/// <param name="_index"></param>
		/// <returns></returns>
		public GameObject Get(int _index) {
			if (0 <= _index && _index < gameObjects.Count) {
				return gameObjects[_index].gameObject;
			}
			return null;
		}

		/// <summary>
		/// 指定したキーのゲームオブジェクトを排他的に表示
		/// </summary>
		/// <param name="_key"></param>
		public void Change(string _key) {
			// A disabled component ignores Change and Display.
			if (enabled) {
				for (var i = 0; i < gameObjects.Count; ++i) {
					if (gameObjects[i].key == _key) {
						ActiveExclusive(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 指定したインデックスのゲームオブジェクトを排他的に表示
		/// </summary>
		/// <param name="_index"></param>
		public void Change(int _index) {
			if (enabled) {
				if (0 <= _index && _index < gameObjects.Count) {
					ActiveExclusive(_index);
				}
			}
		}

		/// <summary>
		/// 指定したキーのゲームオブジェクトの表示を切り替え
		/// </summary>
		/// <param name="_key"></param>
		/// <param name="_disp"></param>
		public void Display(string _key, bool _disp) {
			if (enabled) {
				for (var i = 0; i < gameObjects.Count; ++i) {
					if (gameObjects[i].key == _key) {
						if (gameObjects[i].gameObject != null) {
							gameObjects[i].gameObject.SetActive(_disp);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// 指定したインデックスのゲームオブジェクトの表示を切り替え
		/// </summary>
		/// <param name="_index"></param>
		/// <param name="_disp"></param>
		public void Display(int _index, bool _disp) {
			if (enabled) {
				if (0 <= _index && _index < gameObjects.Count) {
					if (gameObjects[_index].gameObject != null) {
						gameObjects[_index].gameObject.SetActive(_disp);
					}
				}
			}
		}

		/// <summary>
		/// 表示しているならtrue(activeのみチェック)
		/// </summary>
		/// <param name="_key"></param>
		/// <returns></returns>
		public bool IsDisplay(string _key) {
			for (var i = 0; i < gameObjects.Count; ++i) {
				if (gameObjects[i].key == _key) {
					// activeInHierarchy means a hidden parent also makes this false.
					return gameObjects[i].gameObject != null ? gameObjects[i].gameObject.activeInHierarchy : false;
				}
			}
			return false;
		}

		/// <summary>
		/// 表示しているならtrue(activeのみチェック)
		/// </summary>
		/// <param name="_index"></param>
		/// <returns></returns>
		public bool IsDisplay(int _index) {
			if (0 <= _index && _index < gameObjects.Count) {
				return gameObjects[_index].gameObject != null ? gameObjects[_index].gameObject.activeInHierarchy : false;
			}
			return false;
		}

		/// <summary>
		/// リストに追加
		/// </summary>
		/// <param name="_key"></param>
		/// <param name="_go"></param>
		/// <returns></returns>
		public bool Add(string _key, GameObject _go) {
			if (!Contains(_key)) {
				gameObjects.Add(new Data(_key, _go));
				return true;
			}
			return false;
		}

		/// <summary>
		/// リストから削除
		/// </summary>
		/// <param name="_key"></param>
		/// <returns></returns>
		public bool Remove(string _key) {
			for (var i = 0; i < gameObjects.Count; ++i) {
				if (gameObjects[i].key == _key) {
					// currentIndex is not adjusted, so after removal it may point at a different
					// entry or beyond the end.
					gameObjects.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// リストから削除
		/// </summary>
		/// <param name="_index"></param>
		/// <returns></returns>
		public bool Remove(int _index) {
			if (0 <= _index && _index < gameObjects.Count) {
				gameObjects.RemoveAt(_index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指定したインデックスのゲームオブジェクトを排他的に表示
		/// </summary>
		/// <param name="_index"></param>
		private void ActiveExclusive(int _index) {
			// Recorded even when that entry has no object; then every object is hidden.
			m_currentIndex = _index;
			
			for (var i = 0; i < gameObjects.Count; ++i) {
				if (gameObjects[i].gameObject != null) {
					gameObjects[i].gameObject.gameObject.SetActive(i == _index);
				}
			}
		}
	}
}
