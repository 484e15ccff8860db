using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Extra.UI {
	[RequireComponent(typeof(RectTransform))]
	public class ComboBox : MonoBehaviour {
		[Serializable]
		public class SelectedEvent : UnityEvent<ComboBox> { }

		[Serializable]
		public class ClosedEvent : UnityEvent { }

		[Serializable]
		public class OpenEvent : UnityEvent { }

		/// <summary>
		/// ComboBoxの現在の状態。
		/// </summary>
		public enum State {
			Closed,
			Open,
			Opened,
			Close,
		};


		/// <summary>
		/// コンボボックスの現在の状態。
		/// </summary>
		public State state = State.Closed;

		/// <summary>
		/// 現在選択している要素の番号。
		/// </summary>
		public int selectedIndex = 0;


		/// <summary>
		/// 最初から、選択している要素を強調表示するか。
		/// </summary>
		public bool selectOnStart = true;

		/// <summary>
		/// 選択ボタンを操作するか。
		/// </summary>
		public RaycastValid selectButtonValid;

		/// <summary>
		/// パネルの制御コンポーネント。
		/// </summary>
		public RectTransform panel;

		/// <summary>
		/// サイズデータトゥイーナー
		/// </summary>
		public SizeDeltaTween sizeDeltaTween;

		/// <summary>
		/// リストの要素が格納される、スクロール矩形のコンポーネント。
		/// </summary>
		public RectTransform content;

		/// <summary>
		/// ぴったりの高さにリサイズするか
		/// </summary>
		public bool adjustPanelHeight = true;

		/// <summary>
		/// パネルの高さ
		/// </summary>
		public float panelHeight = 300f;

		/// <summary>
		/// Contentのエレメント数。
		/// </summary>
		public int elementCount = 0;

		/// <summary>
		/// オリジナルの要素。
		/// </summary>
		public ComboBoxElement elementContainer;

		/// <summary>
		/// ComboBoxに登録された、リストの要素。
		/// </summary>
		public List<ComboBoxElement> elements = new List<ComboBoxElement>();

		/// <summary>
		/// Open演出を待機する時間(遅延)。
		/// </summary>
		public float openDelay = 0f;

		/// <summary>
		/// Openアニメーションのイージング。
		/// </summary>
		public Easing.Type openEasing = Easing.Type.EaseOutBack;

		/// <summary>
		/// Openアニメーションにかける時間。
		/// </summary>
		public float openDuration = 0.3f;

		/// <summary>
		/// 起動時のSE
		/// </summary>
		public AudioSource openSE;

		/// <summary>
		/// 選択時のデータ
		/// </summary>
		public SelectedEvent onSelected = new SelectedEvent();

		/// <summary>
		/// 閉じた直後のデータ
		/// </summary>
		public ClosedEvent onClosed = new ClosedEvent();

		/// <summary>
		/// 開く時のデータ
		/// </summary>
		public OpenEvent onOpen = new OpenEvent();

		/// <summary>
		/// 有効にするオブジェクト
		/// </summary>
		public GameObject openedActive;

		/// <summary>
		/// Closeアニメーションにかける時間。
		/// </summary>
		public float closeDuration = 0f;

		/// <summary>
		/// Close演出を待機する時間(遅延)。
		/// </summary>
		public float closeDelay = 0f;

		/// <summary>
		/// Closeアニメーションのイージング。
		/// </summary>
		public Easing.Type closeEasing = Easing.Type.Linear;

		/// <summary>
		/// 終了時のSE
		/// </summary>
		public AudioSource closeSE;

		/// <summary>
		/// 有効にするオブジェクト
		/// </summary>
		public GameObject closedActive;

		/// <summary>
		/// 現在選択している要素を返します。
		/// </summary>
		public ComboBoxElement selectedElement {
			get {
				// Throws when selectedIndex is outside elements, for example before Start has
				// built the elements.
				return elements[this.selectedIndex];
			}
		}

		/// <summary>
		/// 閉じている状態ならtrue。
		/// </summary>
		bool isClosed {
			get {
				return this.state == State.Closed;
			}
		}


		/// <summary>
		/// 開いている状態ならtrue。
		/// </summary>
		bool isOpen {
			get {
				return this.state == State.Open;
			}
		}

		/// <summary>
		/// 開いた状態ならtrue。
		/// </summary>
		bool isOpened {
			get {
				return state == State.Opened;
			}
		}

		/// <summary>
		/// 閉じている状態ならtrue。
		/// </summary>
		bool isClose {
			get {
				return state == State.Close;
			}
		}

		/// <summary>
		/// 状態が遷移中ならtrue。
		/// </summary>
		bool isBusy {
			get {
				// Open and Close are the in-between states while the tween runs.
				return state == State.Open || state == State.Close;
			}
		}

		/// <summary>
		/// エレメント数の同期
		/// </summary>
		public void Reset() {
		}

		void Awake() {
			// Starts collapsed; panel must be assigned because CloseQuick writes its size and
			// fires onClosed.
			CloseQuick();
		}

		/// <summary>
		/// ゲーム開始時の動作。
		/// </summary>
		void Start() {
			if (elementContainer != null) {
				InstantiateElements();
				// Elements are built, then refreshed so onRefresh listeners can fill each one by
				// its index.
				RefreshElements();
			}
			if (selectOnStart) {
				// With selectOnStart, onSelected fires once at start even when the user chose
				// nothing.
				Select(selectedIndex);
			}
		}

		/// <summary>
		/// 要素をすべて削除。
		/// </summary>
		void DestroyElements() {
			for (var i = 0; i < elements.Count; ++i) {
				Destroy(elements[i].gameObject);
			}
			elements.Clear();
		}

		/// <summary>
		/// 要素をすべて生成。
		/// </summary>
		void InstantiateElements() {
			// Rebuilding clears earlier elements first so indexes stay 0..elementCount-1.
			DestroyElements();

			for (var i = 0; i < elementCount; ++i) {
				var c = Instantiate(elementContainer.gameObject).GetComponent<ComboBoxElement>();
				// For example a clone named "Item(Clone)" becomes "Item[2]" for index 2.
				c.name = c.name.Replace("(Clone)", "[" + i + "]");

				// The template may be kept inactive in the scene; clones are switched on.
				c.gameObject.SetActive(true);
				c.transform.SetParent(content);
				// Reparenting can change the scale, so it is reset to 1.
				c.transform.localScale = Vector3.one;

				c.index = i;

				elements.Add(c);
			}
		}

		/// <summary>
		/// 要素を更新。
		/// </summary>
		void RefreshElements() {
			for (var i = 0; i < elements.Count; ++i) {
				elements[i].Refresh();
			}
		}

		/// <summary>
		/// コンボボックスをドロップダウン中の無効化。
		/// </summary>
		public void Ignore() {
			// Blocks input on the button and on every element while the panel animates.
			if (selectButtonValid != null) {
				selectButtonValid.valid = false;
			}
			for (var i = 0; i < elements.Count; ++i) {
				if (elements[i] != null) {
					elements[i].valid = false;
				}
			}
		}

		/// <summary>
		/// コンボボックス操作を元に戻す。
		/// </summary>
		public void Watch() {
			if (selectButtonValid != null) {
				selectButtonValid.valid = true;
			}
			for (var i = 0; i < elements.Count; ++i) {
				if (elements[i] != null) {
					elements[i].valid = true;
				}
			}
		}

		/// <summary>
		/// 閉じている場合は開き、開いている場合は閉じます。
		/// </summary>
		public void Toggle() {
			if (isClosed) {
				Open();
			} else {
				// Any state other than Closed, even mid-animation, closes the list.
				Close();
			}
		}

		/// <summary>
		/// 要素を選択する。
		/// </summary>
		public void Select(ComboBoxElement _element) {
			Select(_element.index);
		}

		/// <summary>
		/// 要素を選択する。
		/// </summary>
		public void Select(int _index) {
			selectedIndex = _index;
			// Fires even when the index is unchanged; the index is not range-checked.
			onSelected.Invoke(this);
		}

		/// <summary>
		/// リストが閉じた直後に設定される情報。
		/// </summary>
		void Closed() {
			state = State.Closed;
			Watch();

			// サイズデータトゥイーナーからイベントを削除
			if (sizeDeltaTween != null) {
				// Removed so a later open's finish does not also call Closed.
				sizeDeltaTween.onFinished.RemoveListener(Closed);
			}
			// イベント発火
			onClosed.Invoke();
		}

		/// <summary>
		/// リストを開く。
		/// </summary>
		public void Open() {
			state = State.Open;
			Ignore();

			// 起動時のSE
			if (openSE != null) {
				Instantiate(openSE.gameObject);
			}

			// 横幅を親にあわせる
			var x = ((RectTransform)transform).sizeDelta.x;
			var y = adjustPanelHeight ? content.sizeDelta.y : panelHeight;

			// サイズデータトゥイーナーを利用して、リストを開く動作を実行
			if (sizeDeltaTween != null && openDuration > 0f) {
				sizeDeltaTween.from = new Vector2(x, 0f);
				sizeDeltaTween.to = new Vector2(x, y);
				sizeDeltaTween.easingType = openEasing;
				sizeDeltaTween.duration = openDuration;
				sizeDeltaTween.delay = openDelay;
				sizeDeltaTween.Play();

				// アクティブ切替
				if (openedActive != null) {
					openedActive.SetActive(true);
				}
				if (closedActive != null) {
					closedActive.SetActive(false);
				}

				// サイズデータトゥイーナーにイベントを設定
				if (sizeDeltaTween != null) {
					// Opened runs when the tween ends and then removes itself; a close cut short leaves no Closed behind.
					sizeDeltaTween.onFinished.RemoveListener(Closed);
					sizeDeltaTween.onFinished.AddListener(Opened);
				}
				// イベント発火
				onOpen.Invoke();
			} else {
				OpenQuick();
			}
		}

		/// <summary>
		/// リストの幅をクイックに開く。
		/// </summary>
		public void OpenQuick() {
			// 横幅を親にあわせる
			var x = ((RectTransform)transform).sizeDelta.x;
			var y = adjustPanelHeight ? content.sizeDelta.y : panelHeight;

			// サイズをクイックに展開
			panel.sizeDelta = new Vector2(x, y);

			// アクティブ切替
			if (openedActive != null) {
				openedActive.SetActive(true);
			}
			if (closedActive != null) {
				closedActive.SetActive(false);
			}
			onOpen.Invoke();

			// Quick opening goes straight to Opened; the Open state only lasts for this call.
			Opened();
		}

		/// <summary>
		/// リストが開いた直後に設定される情報。
		/// </summary>
		void Opened() {
			state = State.Opened;
			Watch();

			// サイズデータトゥイーナーからイベントを削除
			if (sizeDeltaTween != null) {
				sizeDeltaTween.onFinished.RemoveListener(Opened);
			}
		}

		/// <summary>
		/// リストを閉じる。
		/// </summary>
		public void Close() {
			state = State.Close;
			Ignore();

			// 終了時のSE
			if (closeSE != null) {
				Instantiate(closeSE.gameObject);
			}

			// サイズデータトゥイーナーを利用して、リストを閉じる動作を実行
			if (sizeDeltaTween != null && closeDuration > 0f) {
				sizeDeltaTween.easingType = closeEasing;
				sizeDeltaTween.duration = closeDuration;
				sizeDeltaTween.delay = closeDelay;
				// Plays back from the last open size to zero width/height; it relies on the values
				// set in Open.
				sizeDeltaTween.Reverse();

				// アクティブ切替
				if (openedActive != null) {
					openedActive.SetActive(false);
				}
				if (closedActive != null) {
					closedActive.SetActive(true);
				}

				// サイズデータトゥイーナーにイベントを設定
				if (sizeDeltaTween != null) {
					sizeDeltaTween.onFinished.RemoveListener(Opened);
					sizeDeltaTween.onFinished.AddListener(Closed);
				}
			} else {
				CloseQuick();
			}
		}

		/// <summary>
		/// リストの幅をクイックに閉じる。
		/// </summary>
		public void CloseQuick() {
			// Collapses to zero height at once; also used from Awake.
			var x = ((RectTransform)transform).sizeDelta.x;

			panel.sizeDelta = new Vector2(x, 0f);

			// アクティブ切替
			if (openedActive != null) {
				openedActive.SetActive(false);
			}
			if (closedActive != null) {
				closedActive.SetActive(true);
			}

			Closed();
		}
	}
}
