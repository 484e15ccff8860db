using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Extra.UI;

namespace Extra.UI {
	public class ButtonEx : Button {
		[System.Serializable]
		public class ButtonPressHeldEvent : UnityEvent {}


		/// <summary>
		/// Seconds the pointer must stay down before onPressHold fires.
		/// </summary>
		public const float PressHoldThreshold = 0.5f;

		/// <summary>
		/// ボタン無効化
		/// </summary>
		public bool ignore;

		/// <summary>
		/// スクリーンを考慮しない
		/// </summary>
		public bool tweenIgnoreScreen = true;

		/// <summary>
		/// 画像のサイズにオブジェクトサイズを同期させる
		/// </summary>
		public bool syncImageRect = true;


		// ボタン長押し
		[SerializeField]
		[FormerlySerializedAs("onPressHold")]
		ButtonPressHeldEvent m_OnPressHold = new ButtonPressHeldEvent();

		public ButtonPressHeldEvent onPressHold {
			get { return m_OnPressHold; }
			set { m_OnPressHold = value; }
		}


		/// <summary>
		/// クリック音
		/// </summary>
		public AudioSource onClickSE;

		/// <summary>
		/// 長押し音
		/// </summary>
		public AudioSource onPressHoldSE;

		/// <summary>
		/// テキスト
		/// </summary>
		public Text text;
		public ImageList labels;

		/// <summary>
		/// クリック演出
		/// </summary>
		public Tweener onClickTween;

		/// <summary>
		/// 長押し演出
		/// </summary>
		public Tweener onPressHoldTween;

		/// <summary>
		/// Android端末の戻るハードウェアキーに反応する
		/// </summary>
		public bool androidBack;


		/// <summary>
		/// 押下保持
		/// </summary>
		private bool pressed;

		/// <summary>
		/// 発火済み
		/// </summary>
		private bool invoke;

		/// <summary>
		/// タイマー
		/// </summary>
		private float timer;

		/// <summary>
		/// クリックのイベントデータ
		/// </summary>
		private PointerEventData onPointerClickEventData;

		void OnApplicationPause(bool _pauseFlag) {
			// Forces the Normal look both before and after clearing state so a press held when the
			// app paused does not stay highlighted on resume.
			DoStateTransition(SelectionState.Normal, true);
			InstantClearState();
			DoStateTransition(SelectionState.Normal, true);
		}

		/// <summary>
		/// アウェイクのオーバーライド
		/// </summary>
		protected override void Awake() {
			if (onClickTween != null) {
				// The click is delivered only when this tween finishes, so the listener must exist
				// before the first click.
				onClickTween.onFinished.AddListener(OnFinishedTween);
			}
			if (syncImageRect) {
				SyncRect();
			}
		}

		/// <summary>
		/// 開始のオーバーライド
		/// </summary>
		protected override void Start() {
			base.Start();
		}

		void Update() {
			// Android端末の戻るハードウェアキー
			if (androidBack && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && IsRaycastOwn()) {
				// Cleared so a back press still fires even if an earlier click set invoke.
				invoke = false;
				var eventData = new PointerEventData(EventSystem.current);
				eventData.button = PointerEventData.InputButton.Left;
				OnPointerClick(eventData);
			}

			// ボタン長押し
			if (!invoke && pressed && timer > PressHoldThreshold && m_OnPressHold.GetPersistentEventCount() > 0) {
				invoke = true;
				// エフェクト
				if (onPressHoldSE != null) {
					var go = Instantiate<GameObject>(onPressHoldSE.gameObject);
				}
				if (onPressHoldTween != null) {
					onPressHoldTween.Play();
				}
				// イベント
				m_OnPressHold.Invoke();
			}
			
			// Runs every frame, pressed or not; OnPointerDown resets it to zero, so only time
			// since the last press matters.
			timer += Time.deltaTime;
		}

		/// <summary>
		/// レイキャストマスクを自身が所有しているか
		/// </summary>
		/// <returns></returns>
		private bool IsRaycastOwn() {
			// Needs an object tagged UI3DCamera with a Camera; the screen point is taken from the
			// button's world position through it.
			var camera = GameObject.FindWithTag("UI3DCamera").GetComponent<Camera>();
			var list = new List<RaycastResult>();
			var eventData = new PointerEventData(EventSystem.current) {
				position = RectTransformUtility.WorldToScreenPoint(camera, transform.position)
			};
			EventSystem.current.RaycastAll(eventData, list);
			// If the button itself is not hit, both stay -1 and any other hit makes the result
			// false.
			var baseDepth = -1;
			var baseSortingOrder = -1;
			foreach (var result in list) {
				if (result.gameObject == gameObject) {
					baseDepth = result.depth;
					baseSortingOrder = result.sortingOrder;
					break;
				}
			}
			foreach (var result in list) {
				// Any hit with a higher sorting order or depth than this button counts as covering
				// it.
				if (result.sortingOrder > baseSortingOrder || result.depth > baseDepth) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// テクスチャのサイズにオブジェクトサイズを同期させます
		/// </summary>
		public void SyncRect() {
			if (image != null) {
				((RectTransform)transform).sizeDelta = ((RectTransform)image.transform).sizeDelta;
			}
		}

		/// <summary>
		/// Called by a BaseInputModule when a PointerEnter event occurs.
		/// </summary>
		/// <param name="_eventData"></param>
		public override void OnPointerEnter(PointerEventData _eventData) {
			// Only the left button is handled; every other button is dropped in all pointer
			// handlers.
			if (_eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			if (!IsActive() || !IsInteractable() || ignore) {
				return;
			}
			base.OnPointerEnter(_eventData);
		}

		/// <summary>
		/// Called by a BaseInputModule when a PointerExit event occurs.
		/// </summary>
		/// <param name="_eventData"></param>
		public override void OnPointerExit(PointerEventData _eventData) {
			if (_eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			if (!IsActive() || !IsInteractable() || ignore) {
				return;
			}
			base.OnPointerExit(_eventData);
			
			// 押下保持を解除
			pressed = false;
		}

		/// <summary>
		/// Called by a BaseInputModule when a PointerDown event occurs.
		/// </summary>
		/// <param name="_eventData"></param>
		public override void OnPointerDown(PointerEventData _eventData) {
			if (_eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			if (!IsActive() || !IsInteractable() || ignore) {
				return;
			}
			// While a click is waiting on its tween, new presses and releases are ignored.
			if (onPointerClickEventData != null) {
				return;
			}
			base.OnPointerDown(_eventData);

			// 押下保持
			pressed = true;

			// タイマーを初期化
			invoke = false;
			timer = 0f;
		}

		/// <summary>
		/// Called by a BaseInputModule when a PointerUp event occurs.
		/// </summary>
		/// <param name="_eventData"></param>
		public override void OnPointerUp(PointerEventData _eventData) {
			if (_eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			if (!IsActive() || !IsInteractable() || ignore) {
				return;
			}
			if (onPointerClickEventData != null) {
				return;
			}
			base.OnPointerUp(_eventData);

			// 押下保持を解除
			pressed = false;
		}

		/// <summary>
		/// Called by a BaseInputModule when a Click event occurs.
		/// </summary>
		/// <param name="_eventData"></param>
		public override void OnPointerClick(PointerEventData _eventData) {
			if (_eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			if (!IsActive() || !IsInteractable() || ignore) {
				return;
			}
			if (onPointerClickEventData != null) {
				return;
			}

			// ボタンクリック
			if (!invoke) {
				invoke = true;
				if (onClickSE) {
					var go = Instantiate<GameObject>(onClickSE.gameObject);
				}
				// Kept so the base click can be delivered with the same event data once the tween
				// ends.
				onPointerClickEventData = _eventData;

				if (onClickTween != null) {
					if (tweenIgnoreScreen) {
						// Must be reset by OnFinishedTween; if the tween never finishes the flag
						// stays set.
						UISystem.ignoreScreen = true;
					}
					onClickTween.Play();
				} else {
					OnFinishedTween();
				}
			}
		}

		void OnFinishedTween() {
			if (tweenIgnoreScreen) {
				UISystem.ignoreScreen = false;
			}
			// The real click, and its listeners, run only here, after the effect.
			base.OnPointerClick(onPointerClickEventData);
			// Clearing this lets the button take presses again.
			onPointerClickEventData = null;
		}


		public void OnClickSample() {
			
		}

		public void OnPressHoldSample() {
			
		}
	}
}
