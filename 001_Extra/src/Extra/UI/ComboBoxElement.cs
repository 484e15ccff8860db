using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI {
	/// <summary>
	/// A list row that can be turned off for raycasts through valid, so it ignores clicks while the
	/// list animates.
	/// </summary>
	public class ComboBoxElement : MonoBehaviour, ICanvasRaycastFilter {
		[System.Serializable]
		public class RefreshEvent : UnityEvent<ComboBoxElement> {}

		/// <summary>
		/// ComboBoxのシーン上のインスタンス。
		/// </summary>
		public ComboBox comboBox;

		/// <summary>
		/// 自分自身の要素番号。
		/// </summary>
		public int index;


		/// <summary>
		/// 有効フラグ
		/// </summary>
		public bool valid = true;

		/// <summary>
		/// リフレッシュ時の情報
		/// </summary>
		public RefreshEvent onRefresh = new RefreshEvent();

		/// <summary>
		/// リスト要素の参照をエディタから自動代入する。
		/// </summary>
		public void Reset() {
			// Called by the editor on adding or resetting the component; finds the nearest
			// ComboBox above it.
			comboBox = GetComponentInParent<ComboBox>();
		}

		/// <summary>
		/// リストの内容を更新する。
		/// </summary>
		public void Refresh() {
			onRefresh.Invoke(this);
		}

		/// <summary>
		/// Raycasting 有効フラグ
		/// </summary>
		/// <returns></returns>
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
			// The position is ignored; the row is clickable everywhere or nowhere.
			return valid;
		}
	}
}
