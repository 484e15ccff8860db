/*
 * Represents one clickable stage node. New places it at the AreaSetting pos_x and pos_y and keeps
 * that row. SetStageInfo chooses the button display: a setting player_number above 0 is shown and
 * disables clicking. Otherwise clicking is enabled and the display is the owner's playerNumber
 * from BattleMapData, or "Neutral" when there is none. Load and Unload do nothing and isLoading is
 * always false, so stages never keep the area in a loading state.
 */
using UnityEngine;

public class SpaceBattleMapStage : MonoBehaviour
{
    #region 
	public Extra.UI.GameObjectList buttonList;
	public Extra.UI.ColliderButtonEvent stageButtonEvent;
    #endregion

    #region 勑幤
    public int stageNumber { get; private set; }
    public bool isLoading { get { return GetLoading(); } }
    #endregion
    #region 
    private BattleDB.AreaSetting areaSettingDB;
    #endregion

    #region Mono
    void Awake() {}
    void Start() {}
    void Update() {}
    #endregion

    #region Externel Func
    /// <summary>
    /// Stages with a setting player_number above 0 only log here, even if a click gets through.
    /// Only the other stages are passed to the scene handler.
    /// </summary>
    public void OnClick_Stage()
    {
        Debug.Log("OnClick_Stage: " + stageNumber);
        if( areaSettingDB.player_number > 0)
        {
            Debug.Log("Area Base Mass: " + areaSettingDB.player_number);
        }
        else
        {
            SpaceBattleMap.scene.OnClick_Stage(stageNumber);
        }
    }
    #endregion

    #region Instance
    public static SpaceBattleMapStage New(int _areaID, int _stageNumber, Transform _parent)
    {
        BattleDB.AreaSetting areaSettingDB = BattleDB.f_GetAreaSettingDataByAreaID(_areaID, _stageNumber);
        GameObject o = (GameObject)GameObject.Instantiate(SpaceBattleMap.prefabs.o_stage);
        o.transform.SetParent(_parent);
        o.transform.localPosition = new Vector3(areaSettingDB.pos_x, areaSettingDB.pos_y, 0);
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.name = _stageNumber.ToString();
        SpaceBattleMapStage info = o.GetComponent<SpaceBattleMapStage>();
        info.stageNumber = _stageNumber;
        // Must be set before SetStageInfo, which reads it.
        info.areaSettingDB = areaSettingDB;
        info.SetStageInfo();
        return info;
    }
    #endregion
    #region Externel Func
    public void Load()
    {

    }

    public void Unload()
    {

    }

    /// <summary>
    /// Re-reads the owner from BattleMapData. areaSettingDB stays as cached by New.
    /// </summary>
    public void Refresh()
    {
        SetStageInfo();
    }
    #endregion
    #region Innber Func
    private bool GetLoading()
    {
        return false;
    }

    private void SetStageInfo()
    {
        if (areaSettingDB.player_number > 0)
        {
            buttonList.Change(areaSettingDB.player_number.ToString());
            stageButtonEvent.interactable = false;
        }
        else
        {
            stageButtonEvent.interactable = true;
            // A missing layout, missing stageData, or playerNumber of 0 or less all fall through
            // to "Neutral".
            ProtocolBattle.StageLayout layout = BattleMapData.Instance.GetStageInfo(stageNumber);
            if (layout != null && layout.stageData != null && layout.stageData.playerNumber > 0)
            {
                buttonList.Change(layout.stageData.playerNumber.ToString());
            }
            else
            {
                buttonList.Change("Neutral");
            }
        }
    }
    #endregion
}
