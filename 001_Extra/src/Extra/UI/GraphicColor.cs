/*
 * A Graphic that draws nothing: its mesh is emptied after the base fill, leaving only its color,
 * which can also be set as gray.
 */
namespace Extra.UI {
	using UnityEngine.UI;
	using UnityEngine;
	
	public class GraphicColor : Graphic {
		/// <summary>
		/// グレースケール値
		/// </summary>
		public float grayscale {
			get { return color.grayscale; }
			// Alpha is kept.
			set { color = new Color(value, value, value, color.a); }
		}
		
		/// <summary>
		/// メッシュ生成のオーバーライド
		/// </summary>
		/// <param name="_helper"></param>
		protected override void OnPopulateMesh(VertexHelper _helper) {
			base.OnPopulateMesh( _helper );
			_helper.Clear();
		}
	}
}
