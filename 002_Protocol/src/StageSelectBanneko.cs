/*
 * Tracks which owned character guards a stage, shows that keeper's icon and grade, and lists the
 * owned characters in a sortable scroll view. `SetParam` loads the keeper from the stage's save
 * data, `Select_CharaIcon` replaces it when a list entry is tapped, and both redraw through
 * `UpdateBannekoInfo`. The sort type is loaded in `Awake`, cycled by the sort button and saved
 * each time it changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Extra.UI;

public class StageSelectBanneko : MonoBehaviour
{
    /// <summary>
    /// 現在のステージの番ネコを取得
    /// </summary>
    public int currentKeeperSerial { get; private set; }

    /// <summary>
    /// ネコチャン一覧
    /// </summary>
    public List<PlayerData.CharacterInfo> listBanneko { get; private set; }

    /// <summary>
    /// アイコンリスト
    /// </summary>
    public GameObjectList bannekoIconList;

    /// <summary>
    /// 番ネコアイコン
    /// </summary>
    public UITamaNekoThumb bannekoIcon;

    public ImageCount factoryLevel;

    /// <summary>
    /// ネコちゃん情報リスト
    /// </summary>
    public ItemScrollView scrollViewBanneko;

    public Text sortText;
    private UtilSort.CharacterSortType sortType = UtilSort.CharacterSortType.Used;
    private void Awake()
    {
        // The saved sort type defaults to 5 when nothing has been stored yet.
        this.sortType = (UtilSort.CharacterSortType)SaveData.f_GetInt("Stage.Banneko.SortType", 5);
    }

    void Start()
    {
    
    }

    void Update()
    {
    
    }

    /// <summary>
    /// 番ネコのパラメータを設定する。
    /// </summary>
    /// <param name="_stageID"></param>
    public void SetParam(int _stageID)
    {
        // ステージセーブデータ
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stageID);

        // 番ネコ
        this.currentKeeperSerial = _stageInfo.keeper_character_seq_num;

        UpdateBannekoInfo();
    }

    public void RefreshBannekoList()
    {
        // The view is emptied before the list is rebuilt, so no element is drawn from the old
        // list.
        scrollViewBanneko.CreateElements(0);

        // 表示ラベルの更新
        listBanneko = new List<PlayerData.CharacterInfo>(PlayerData.dicCharacter.Values);
        UtilSort.SortCharacter(listBanneko, this.sortType);
        this.sortText.text = UtilSort.GetCharacterSortName(this.sortType);

        // One element more than the number of owned characters is created.
        scrollViewBanneko.CreateElements(PlayerData.dicCharacter.Values.Count + 1);
    }

    public void OnClick_SortButton()
    {
        // Cycles through six sort types and wraps around: 5 gives (5 + 1 + 6) % 6 = 0.
        this.sortType = (UtilSort.CharacterSortType)(((int)this.sortType + 1 + 6) % 6);
        SaveData.f_SetInt("Stage.Banneko.SortType", (int)(this.sortType));
        this.RefreshBannekoList();
    }

    /// <summary>
    /// 番ネコ選択のクリック処理
    /// </summary>
    /// <param name="_serial"></param>
    public void Select_CharaIcon(int _serial)
    {
        this.currentKeeperSerial = _serial;

        UpdateBannekoInfo();

        // The list is redrawn so the elements reflect the new selection.
        scrollViewBanneko.RefreshElements();
    }

    /// <summary>
    /// 番ネコの情報の更新をする
    /// </summary>
    void UpdateBannekoInfo()
    {
        // A serial of 0 or less means no keeper: the blank icon is shown and the level reads 0.
        // Otherwise the level shows the character's grade.
        if (currentKeeperSerial > 0)
        {
            PlayerData.CharacterInfo _characterInfo = PlayerData.f_GetCharacterInfo(currentKeeperSerial);

            bannekoIconList.Change("Icon");
            bannekoIcon.SetById(_characterInfo.character_id);

            factoryLevel.count = _characterInfo.grade;
        }
        else
        {
            bannekoIconList.Change("Blank");
            factoryLevel.count = 0;
        }
    }
}
