/*
 * Tags a layout element with the data index it shows, and hides its panel when the index is
 * InactiveIndex. SetDirty stores the index and shows or hides the panel at once. A later Refresh
 * clears dirty and fires onRefresh only for an active index, so listeners fill the element.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// LayoutElement拡張
	/// LayoutElement配下のオブジェクトで実質的エレメントとなる
	/// ScrollRectPagingと連携してエレメント数を渡したり、ページング表示等に対応
	/// </summary>
	[RequireComponent(typeof(LayoutElement))]
	public class LayoutElementEco : MonoBehaviour {
		public const int InactiveIndex = -1;
		public bool dirty { get; private set; }
		public int index = 0;    // layout with scrollRectPaging
		public GameObject panel = null;
		[System.Serializable]
		public class RefreshEvent : UnityEvent<LayoutElementEco> { }
		public RefreshEvent onRefresh = new RefreshEvent();

		public bool isActiveIndex { get { return index != InactiveIndex; } }

		// Use this for initialization
		void Start() {
		}

		public void Display(bool _flag) {
			panel.SetActive(_flag);
		}
		public void SetDirty(int _newIndex) {
			dirty = true;
			index = _newIndex;
			Display(isActiveIndex);
		}
		public void Refresh() {
			dirty = false;
			if (isActiveIndex) {
				onRefresh.Invoke(this);
			}
		}
	}
}
