/*
 * Base for general scenes: on Awake each one persists across loads and registers with GeneralRoot.
 */
using UnityEngine;

/// <summary>
/// 汎用シーンの基底クラス
/// </summary>
public class GeneralScene : MonoBehaviour {

  protected virtual void Awake() {
    // ディスクショナリに登録
    DontDestroyOnLoad(gameObject);
    GeneralRoot.f_ResistGeneralScene(this);
  }

  protected virtual void OnDestroy() {
  }
}
