/*
 * Holds the shared HUD panel's header widgets, footer buttons, player icons and effect models, and
 * gives each scene type a preset layout. DisplayDefault, DisplayWorld and DisplayBattleMap set
 * which header and footer widgets show. They then call DisplayNormalHeader or DisplayBattleHeader,
 * which swaps the level and currency counters for the player icons. The Upside methods raise
 * widgets and make them non-interactive while raised, and the Set*Anim methods spawn copies of
 * effect models under effectRoot. The interactable, blocksRaycasts and display properties forward
 * to the panel's CanvasGroup and GameObject.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 汎用HUDマスター
/// </summary>
public class GeneralHud : MonoBehaviour {

  /// <summary>
  /// HUDを描画する親キャンバス
  /// </summary>
  public Canvas canvas;

  /// <summary>
  /// consoleパネル
  /// </summary>
  public CanvasGroup panel;

  /// <summary>
  /// Play表示・非表示切り替え背景
  /// </summary>
  public GeneralHudBackdrop backdrop;

  [Header("Header")]
  public GeneralHudOption option;
  public GeneralHudPresent present;
  public GeneralHudSignage signage;
  public GeneralHudLevel level;
  public GeneralHudCoin coin;
  public GeneralHudJewel jewel;
  public GeneralHudHeart heart;

  /// <summary>
  /// Footer
  /// </summary>
  [Header("Footer")]
  public GeneralHudAchieve achieve;
  public GeneralHudEvent eventButton;
  public GeneralHudGacha gacha;
  public GeneralHudLeftButton leftButton;
  public GeneralHudCenterButton centerButton;
  public GeneralHudRightButton rightButton;

  /// <summary>
  /// Effects
  /// </summary>
  [Header("Effects")]
  
  /// <summary>
  /// 汎用HUDのエフェクト類収納ゲームオブジェクトのトランスフォーム
  /// </summary>
  public Transform effectRoot;
  
  /// <summary>
  /// コイン消費・取得演出アニメーションのモデル
  /// 入手コインを適応するゲームオブジェクトのトランスフォームは
  /// GeneralHudCoinIcon.cs ひいては GeneralHudCoin.cs にて取得する
  /// </summary>
  public GameObject getCoinAnim;
  
  /// <summary>
  /// ハート消費・取得演出アニメーションのモデル
  /// 入手ハートを適応するゲームオブジェクトのトランスフォームは
  /// GeneralHudHeartIcon.cs ひいては GeneralHudHeart.cs にて取得する
  /// </summary>
  public GameObject getHeartAnim;

  /// <summary>
  /// キャラアイコンマスター
  /// </summary>
  public GeneralHudPlayer[] players = new GeneralHudPlayer[4];

  /// <summary>
  /// HUD全体のインタラクション可能プロパティ
  /// </summary>
  public bool interactable {
    // Forwards to the panel's CanvasGroup, so this affects every widget under it at once.
    get { return panel.interactable; }
    set { panel.interactable = value; }
  }
  
  /// <summary>
  /// HUDに対する入力判定状態
  /// </summary>
  public bool blocksRaycasts {
    get { return panel.blocksRaycasts; }
    set { panel.blocksRaycasts = value;}
  }
  
  /// <summary>
  /// HUD全体の表示状態
  /// </summary>
  public bool display {
    // activeSelf reports the panel's own flag, not whether its parents are active.
    get { return panel.gameObject.activeSelf; }
    set { panel.gameObject.SetActive(value); }
  }

  // Use this for initialization
  void Start () {
    // On start, the popup system's root is switched to its "None" entry.
    GeneralRoot.popup.Root("None");
  }

  // Update is called once per frame
  void Update () {
  }

  // Scene毎のメソッド
  public void DisplayDefault() {
    display = true;
    option.display = false;
    present.display = false;
    signage.display = false;
    achieve.display = false;
    eventButton.display = false;
    gacha.display = false;
    DisplayNormalHeader();
  }

  public void DisplayWorld() {
    display = true;
    option.display = true;
    present.display = true;
    signage.display = false;
    achieve.display = false;
    // The event button reflects GameData.IsOpenEvent() at the moment of the call; this method does
    // not refresh it afterwards.
    eventButton.display = GameData.IsOpenEvent();
    gacha.display = true;
    DisplayNormalHeader();
  }

  public void DisplayShooting() {
    // Only the panel is hidden and each widget keeps its own flag, so the next Display* call
    // brings the HUD back in the layout that call sets.
    display = false;
  }

  public void DisplayBattleMap(int _playerCount = 4) {
    display = true;
    option.display = false;
    present.display = false;
    signage.display = true;
    achieve.display = false;
    gacha.display = false;
    // The header swaps to player icons, showing only the first _playerCount of them.
    DisplayBattleHeader(_playerCount);
  }

  // MenuScene用　全身に「コイン」などが入っているオブジェクトをポップアップさせるメソッド
  public void UpsidePoints(bool _level = false, bool _coin = false, bool _jewel = false, bool _heart = false) {
    // This writes through the GeneralRoot.hud singleton rather than this instance.
    GeneralRoot.hud.level.upside = _level;
    GeneralRoot.hud.coin.upside = _coin;
    GeneralRoot.hud.jewel.upside = _jewel;
    GeneralRoot.hud.heart.upside = _heart;
    // A raised widget is made non-interactive, and lowering it makes it interactive again.
    GeneralRoot.hud.level.interactable = !_level;
    GeneralRoot.hud.coin.interactable = !_coin;
    GeneralRoot.hud.jewel.interactable = !_jewel;
    GeneralRoot.hud.heart.interactable = !_heart;
  }
  // MenuScene用　全身に「コイン」などが入っているオブジェクトを戻すメソッド
  public void UpsidePointsDefault() {
    UpsidePoints(false, false, false, false); //UpsidePointsを使って戻す
  }

  /// <summary>
  /// Changes only interactability and leaves the raised state as it was.
  /// </summary>
  public void InteractablePoints(bool _level, bool _coin, bool _jewel, bool _heart) {
    GeneralRoot.hud.level.interactable = _level;
    GeneralRoot.hud.coin.interactable = _coin;
    GeneralRoot.hud.jewel.interactable = _jewel;
    GeneralRoot.hud.heart.interactable = _heart;
  }

  // BattleScene用　アイコンをポップアップさせるメソッド
  public void UpsidePlayers(int _playerId) {
    // _playerId is 1-based: 3 raises players[2] only, and 0 or anything above 4 raises none. All
    // four icons stop taking input either way.
    players[0].upside = _playerId == 1;
    players[1].upside = _playerId == 2;
    players[2].upside = _playerId == 3;
    players[3].upside = _playerId == 4;
    players[0].interactable = false;
    players[1].interactable = false;
    players[2].interactable = false;
    players[3].interactable = false;
  }

  // BattleScene用　アイコンを炎表示に戻すメソッド
  public void UpsidePlayersDefault() {
    players[0].upside = false;
    players[1].upside = false;
    players[2].upside = false;
    players[3].upside = false;
    players[0].interactable = true;
    players[1].interactable = true;
    players[2].interactable = true;
    players[3].interactable = true;
  }
  
  // BattleScene用　アイテムボタンをポップアップさせるメソッド
  public void UpsideButtons(bool _upside) {
    leftButton.upside = _upside;
    centerButton.upside = _upside;
    rightButton.upside = _upside;
  }

  public void SetCoinAnim(Vector3 _pos) {
    // Each call makes a fresh copy of the model, activated and parented under effectRoot; nothing
    // in this class destroys it afterwards.
    GameObject go = Instantiate(getCoinAnim) as GameObject;
    go.SetActive(true);
    go.transform.SetParent(effectRoot);
    go.transform.localScale = Vector3.one;
    go.transform.localPosition = _pos;
    // The spline's first point is moved to the spawn position, so the animated path starts where
    // the copy was placed.
    go.GetComponent<PositionSpline>().path[0] = _pos;
  }

  public void SetHeartAnim(Vector3 _pos) {
    GameObject go = Instantiate(getHeartAnim) as GameObject;
    go.SetActive(true);
    go.transform.SetParent(effectRoot);
    go.transform.localScale = Vector3.one;
    go.transform.localPosition = _pos;
    go.GetComponent<PositionSpline>().path[0] = _pos;
  }

  public void DisplayNormalHeader() {
    level.display = true;
    coin.display = true;
    jewel.display = true;
    heart.display = true;
    players[0].display = false;
    players[1].display = false;
    players[2].display = false;
    players[3].display = false;
  }

  public void DisplayBattleHeader(int _playerCount = 4) {
    level.display = false;
    coin.display = false;
    jewel.display = false;
    heart.display = false;
    for (int i  = 0; i < 4; ++i) {
      // For example, a _playerCount of 2 shows players[0] and players[1] and hides the other two.
      // A count above 4 shows all four, and 0 or less shows none.
      players[i].display = (i < _playerCount);
    }
  }
}
