using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 汎用タッチエフェクトマスター
/// </summary>
public class GeneralTouchEffect : MonoBehaviour {

	/// <summary>
	/// ターゲットレイヤーのカメラ
	/// </summary>
	public Camera targetCamera;
	
	/// <summary>
	/// モデルオブジェクト
	/// </summary>
	public GameObjectList models;
	
	/// <summary>
	/// インデックス番号
	/// </summary>
	public int modelIndex;
	
	/// <summary>
	/// アニメーター
	/// </summary>
	private Animator anim;
	
	/// <summary>
	/// エフェクト表示中かどうか
	/// </summary>
	public bool display {
		get {
			// activeInHierarchy: reads false when a parent is inactive even if models itself is
			// active.
			return models.gameObject.activeInHierarchy;
		}
		set {
			f_Display(value);
		}
	}
	
	// Use this for initialization
	void Awake() {
	}

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
		if (display) {
			// Fetched every frame so a change to modelIndex takes effect at once.
			anim = models.Get(modelIndex).GetComponent<Animator>();
			
			// Only single-finger touch is tracked; with two or more fingers the effect freezes
			// where it is.
			if (Input.touchCount == 1) {
				// タッチ情報の取得
				switch (Input.touches[0].phase) {
					
				case TouchPhase.Began:
					anim.Play("TouchEffectStart");
					break;

				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					anim.Play("TouchEffectEnd");
					break;

				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					// タッチスクリーン座標を、カメラ視点のローカル座標に変換
					Vector2 touch_pos = Input.touches[0].position;
					Vector2 localpos;
					// The converted point is relative to this object's RectTransform, then applied
					// to models; the return value is ignored, so a miss leaves localpos at the
					// zero vector.
					RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, touch_pos, targetCamera, out localpos);
					models.transform.localPosition = localpos;
					break;
					
				}
			}
		}
	}
	
	/// <summary>
	/// エフェクトの表示設定
	/// </summary>
	public void f_Display(bool _flag) {
		models.gameObject.SetActive(_flag);
	}
}
