namespace Extra.UI {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// イメージリスト
	/// The sprite twin of GameObjectList: one Image shows the sprite chosen by key or index.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class ImageList : MonoBehaviour {
		[System.Serializable]
		public class Data {
			public Sprite sprite;
			public string key = string.Empty;

			public Data(string _key = "", Sprite _sprite = null) {
				key = _key;
				sprite = _sprite;
			}
		}

		/// <summary>
		/// 表示するイメージ
		/// </summary>
		public Image image = null;

		/// <summary>
		/// スプライトデータ
		/// </summary>
		public List<Data> sprites = new List<Data>();

		public void Reset() {
			image = GetComponent<Image>();
		}

		/// <summary>
		/// 指定したキーがあるか
		/// </summary>
		/// <param name="_key"></param>
		/// <returns></returns>
		public bool Contains(string _key) {
			for (var i = 0; i < sprites.Count; ++i) {
				if (sprites[i].key == _key) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 指定したキーのスプライトを表示
		/// </summary>
		/// <param name="_key"></param>
		public void Change(string _key) {
			// A disabled component ignores Change; an unknown key changes nothing.
			if (enabled) {
				for (var i = 0; i < sprites.Count; ++i) {
					if (sprites[i].key == _key) {
						ChangeInternal(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// 指定したインデックスのスプライトを表示
		/// </summary>
		/// <param name="_index"></param>
		public void Change(int _index) {
			if (enabled) {
				if (0 <= _index && _index < sprites.Count) {
					ChangeInternal(_index);
				}
			}
		}

		private void ChangeInternal(int _index) {
			// An entry with no sprite (such as "None") hides the image, as GameObjectList hides every
			// object for an entry with none.
			image.sprite = sprites[_index].sprite;
			image.enabled = sprites[_index].sprite != null;
		}
	}
}
