/*
 * Shows a count by activating the first N images of a list and hiding the rest, then lays the
 * shown ones out as a row or column. SetCount clamps the request to 0..images.Count, toggles
 * visibility, and passes a start offset and direction to TraverseX or TraverseY, which place the
 * images edge to edge with spacing.
 */
namespace Extra.UI {
	using System.Collections.Generic;
	using UnityEngine.UI;
	using UnityEngine;
	
	/// <summary>
	/// イメージカウンター
	/// </summary>
	public class ImageCount : MonoBehaviour {
		/// <summary>
		/// アライン
		/// </summary>
		public enum Align {
			None,	// なし
			Right,	// 右から連ねる
			Center,	// 中央から連ねる
			Left,	// 左から連ねる
			Top,	// 上から連ねる
			Middle,	// 中央から連ねる
			Bottom,	// 下から連ねる
		}

		/// <summary>
		/// アライン
		/// </summary>
		public Align align;

		/// <summary>
		/// スペーシング
		/// </summary>
		public float spacing;

		/// <summary>
		/// カウントするイメージ
		/// </summary>
		public List<Image> images;

		/// <summary>
		/// 現在のカウンター
		/// </summary>
		[SerializeField]
		private int m_count;


		public ImageCount() {
			images = new List<Image> {
				null
			};
		}

		/// <summary>
		/// 現在のカウント
		/// </summary>
		public int count {
			get { return m_count; }
			set { SetCount(value); }
		}

		/// <summary>
		/// 設定されたカウント
		/// </summary>
		public int rawCount { get; private set; }


		/// <summary>
		/// 配列数の同期
		/// </summary>
		public void Reset() {
		}

		/// <summary>
		/// 開始のオーバーライド
		/// </summary>
		void Start() {
		}

		/// <summary>
		/// カウンターを設定
		/// </summary>
		/// <param name="_count"></param>
		public void SetCount(int _count) {
			// Stored before clamping, so a request of -3, or of more than the list holds, still
			// reads back unchanged here.
			rawCount = _count;

			if (_count < 0) {
				_count = 0;
			}
			if (_count > images.Count) {
				_count = images.Count;
			}
			m_count = _count;

			for (int i=0 ; i<images.Count ; ++i) {
				if (images[i] != null) {
					images[i].gameObject.SetActive(i<_count);
				}
			}

			switch(align) {
				case Align.None: {
				}
				break;
				
				case Align.Right: {
					// Starts at 0 and steps leftward, so the first image stays at the origin.
					TraverseX(0f, -1);
				}
				break;

				case Align.Center: {
					// This is the distance from the first placed position to the last: the gaps
					// plus every width but one. For example, three 20-wide images with spacing 5
					// give 10 - 20 + 60 = 50, so they land at -25, 0 and 25.
					var width = spacing * (_count - 1);
					width -= ((RectTransform)images[0].transform).rect.width;
					for (int i=0 ; i<_count ; ++i) {
						width += ((RectTransform)images[i].transform).rect.width;
					}
					TraverseX(-width * 0.5f, 1);
				}
				break;

				case Align.Left: {
					TraverseX(0f, 1);
				}
				break;
				
				case Align.Top: {
					TraverseY(0f, -1);
				}
				break;
				
				case Align.Middle: {
					// Same span as the Center case, but measured with heights.
					var height = spacing * (_count - 1);
					height -= ((RectTransform)images[0].transform).rect.height;
					for (int i=0 ; i<_count ; ++i) {
						height += ((RectTransform)images[i].transform).rect.height;
					}
					TraverseY(-height * 0.5f, 1);
				}
				break;

				case Align.Bottom: {
					TraverseY(0f, 1);
				}
				break;
			}
		}

		/// <summary>
		/// カウントインジケータを横方向に連結
		/// </summary>
		/// <param name="_x"></param>
		/// <param name="_flag"></param>
		private void TraverseX(float _x, float _flag) {
			// The first image's y becomes the shared row line. Only the first m_count images move,
			// each step being that image's width plus spacing, times the direction.
			var y = ((RectTransform)images[0].transform).localPosition.y;
			for (int i=0 ; i<m_count ; ++i) {
				var pos = images[i].transform.localPosition;
				pos.x = _x;
				pos.y = y;
				images[i].transform.localPosition = pos;
				_x += (((RectTransform)images[i].transform).rect.width + spacing) * _flag;
			}
		}

		/// <summary>
		/// カウントインジケータを縦方向に連結
		/// </summary>
		/// <param name="_y"></param>
		/// <param name="_flag"></param>
		private void TraverseY(float _y, float _flag) {
			// Column counterpart: the first image's x is shared, and each step is height plus
			// spacing.
			var x = ((RectTransform)images[0].transform).localPosition.x;
			for (int i=0 ; i<m_count ; ++i) {
				var pos = images[i].transform.localPosition;
				pos.x = x;
				pos.y = _y;
				images[i].transform.localPosition = pos;
				_y += (((RectTransform)images[i].transform).rect.height + spacing) * _flag;
			}
		}
	}
}
