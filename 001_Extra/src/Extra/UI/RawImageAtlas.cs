/*
 * Shows one Atlas entry on a RawImage by setting its texture page and uvRect, chosen by index or
 * by sprite name. The setters and Change overloads validate first, then call ChangeInternal, which
 * keeps m_spriteIndex and m_spriteName in step. Failed validation returns false and changes
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	[RequireComponent(typeof(RawImage))]
	public class RawImageAtlas : MonoBehaviour {
		public RawImage rawImage = null;
		public Atlas atlas = null;
		public bool setNativeSize = false;
		public bool refreshOnAwake = false;

		[SerializeField]
		private int m_spriteIndex = 0;
		public int spriteIndex {
			get { return m_spriteIndex; }
			set { Change(value); }
		}

		[SerializeField]
		private string m_spriteName = string.Empty;
		public string spriteName {
			get { return m_spriteName; }
			set { Change(value); }
		}

		public void Reset() {
			rawImage = GetComponent<RawImage>();
		}
		public void Awake() {
			if (refreshOnAwake) {
				// Awake reapplies the entry by its serialized name, not its index.
				Change(m_spriteName);
			}
		}

		public bool Change(int _index) {
			if (atlas != null && atlas.metaData != null && 0 <= _index && _index < atlas.metaData.Length) {
				ChangeInternal(_index);
				return true;
			}
			return false;
		}
		public bool Change(string _name) {
			if (atlas != null && atlas.metaData != null) {
				for (int i = 0; i < atlas.metaData.Length; ++i) {
					// When several entries share a name, the first match wins.
					if (atlas.metaData[i].sprite.name == _name) {
						ChangeInternal(i);
						return true;
					}
				}
			}
			return false;
		}

		public void SetNativeSize() {
			rawImage.SetNativeSize();
		}

		private void ChangeInternal(int _index) {
			m_spriteIndex = _index;
			m_spriteName = atlas.metaData[_index].sprite.name;
			rawImage.texture = atlas.textures[atlas.metaData[_index].page];
			rawImage.uvRect = atlas.metaData[_index].rect;

			if (setNativeSize) {
				rawImage.SetNativeSize();
			}
		}
	}
}
