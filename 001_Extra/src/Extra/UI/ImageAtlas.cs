using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// Shows one atlas entry on an Image by setting the entry's sprite, as RawImageAtlas does for a
	/// RawImage.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class ImageAtlas : MonoBehaviour {
		public Image image = null;
		public Atlas atlas = null;

		public void Reset() {
			image = GetComponent<Image>();
		}

		/// <summary>
		/// Returns false and changes nothing when the atlas is missing or the index is out of
		/// range.
		/// </summary>
		public bool Change(int _index) {
			if (atlas != null && atlas.metaData != null && 0 <= _index && _index < atlas.metaData.Length) {
				ChangeInternal(_index);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Takes the first entry with a matching sprite name; returns false when none matches.
		/// </summary>
		public bool Change(string _name) {
			if (atlas != null && atlas.metaData != null) {
				for (int i = 0; i < atlas.metaData.Length; ++i) {
					if (atlas.metaData[i].sprite.name == _name) {
						ChangeInternal(i);
						return true;
					}
				}
			}
			return false;
		}

		private void ChangeInternal(int _index) {
			image.sprite = atlas.metaData[_index].sprite;
		}
	}
}
