namespace Extra.UI {
	using UnityEngine;
	
	/// <summary>
	/// アトラス
	/// </summary>
	public class Atlas : MonoBehaviour {
		// モード
		public enum Mode {
			Asset,
			Refer,
		}
		public Mode mode;
		
		/// <summary>
		/// 参照
		/// </summary>
		public Atlas referAtlas;

		// テクスチャ配列 アセット時
		[SerializeField]
		Texture2D[] m_textures = new Texture2D[] { };

		// メタデータ配列 アセット時
		[SerializeField]
		MetaData[] m_metaData = new MetaData[] { };


		// メタデータ
		[System.Serializable]
		public class MetaData {
			public Sprite sprite;
			public int page;
			public Rect rect;
		}


		/// <summary>
		/// 参照の参照を返します
		/// </summary>
		public Atlas trueAtlas {
			get {
				// An Asset atlas returns itself; a Refer atlas follows referAtlas down the chain
				// to the first Asset atlas, or null if the chain ends without one. Two atlases
				// that refer to each other recurse without end.
				return mode == Mode.Asset ? this : referAtlas != null ? referAtlas.trueAtlas : null;
			}
		}

		/// <summary>
		/// テクスチャ配列
		/// </summary>
		public Texture2D[] textures {
			get {
				// In Refer mode the local m_textures is ignored, so SetTextures on a Refer atlas
				// has no visible effect until mode is switched to Asset.
				return mode == Mode.Asset ? m_textures : referAtlas != null ? referAtlas.textures : null;
			}
		}

		/// <summary>
		/// メタデータ配列
		/// </summary>
		public MetaData[] metaData {
			get {
				// Same resolution as textures; null comes back when a Refer atlas has no
				// referAtlas, so callers must check before indexing.
				return mode == Mode.Asset ? m_metaData : referAtlas != null ? referAtlas.metaData : null;
			}
		}


		/// <summary>
		/// テクスチャ配列をセットします
		/// </summary>
		/// <param name="_textures"></param>
		public void SetTextures(Texture2D[] _textures) {
			m_textures = _textures;
		}

		/// <summary>
		/// メタデータ配列をセットします
		/// </summary>
		/// <param name="_metaData"></param>
		public void SetMetaData(MetaData[] _metaData) {
			m_metaData = _metaData;
		}
	}
}
