/*
 * Places a player marker on the map. New creates the user's character model, scaled by whether it
 * is the local player, and positions it through SetPlayerInfo. The marker sits on the stage of the
 * user's last_play_stage_number, offset by slot. The model's animation state is set to match. Load
 * starts loading the model, and a coroutine waits for it to finish before applying the info again.
 * Refresh also reapplies the info.
 */
using UnityEngine;
using System;
using System.Collections;

public class SpaceBattleMapPlayer : MonoBehaviour
{
    #region 変数
    private CharacterModel model;
    private bool isOwn;
    #endregion

    #region 定数
    /// <summary>
    /// Index 0 is the local player's scale; index 1 is used for all other users.
    /// </summary>
    private Vector3[] charaScale = new Vector3[]
    {
        new Vector3(1.6f,1.6f,1.6f), 
        new Vector3(1.2f,1.2f,1.2f), 
    };

    /// <summary>
    /// Index 0 is the offset when isWin is false. When isWin is true, the entry is picked by the
    /// user's player_number.
    /// </summary>
    private Vector3[] offsetPos = new Vector3[]
    {
        new Vector3( 0f, 0f,-2f),
        new Vector3(-0.5f, 0.2f,0f),
        new Vector3( 0.5f, 0.2f,0f),
        new Vector3(-0.5f,-0.8f,0f),
        new Vector3( 0.5f,-0.8f,0f),
    };
    #endregion

    #region 参照
    private string playerID = string.Empty;
    #endregion

    #region Mono
    void Awake() {}
    void Start() {}
    void Update() {}
    #endregion

    #region Instance
    public static SpaceBattleMapPlayer New(string _openUserID, Transform _parent)
    {
        GameObject o = (GameObject)GameObject.Instantiate(SpaceBattleMap.prefabs.o_player);
        o.transform.SetParent(_parent);
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.name = _openUserID;
        SpaceBattleMapPlayer player = o.GetComponent<SpaceBattleMapPlayer>();
        player.playerID = _openUserID;
        // Decides which charaScale entry SetModel uses.
        player.isOwn = _openUserID == PlayerData.player.player_id;
        player.SetModel();
        player.SetPlayerInfo();

        return player;
    }
    #endregion
    #region Externel Func
    public void Load()
    {
        if (model != null)
        {
            model.Load();

            StartCoroutine("WaitLoad");
        }
    }

    public void Unload()
    {

    }

    public void Refresh()
    {
        SetPlayerInfo();
    }

    private void SetModel()
    {
        ProtocolBattle.BattleUserData data = BattleMapData.Instance.GetUserInfoByUserID(playerID);
        int index = isOwn ? 0 : 1;

        model = CharacterModel.NewByCharaID(data.profile_character_id, transform, new Vector3(0f, 0.12f, 0f), charaScale[index], false, string.Empty);
    }

    private void SetPlayerInfo()
    {
        ProtocolBattle.BattleUserData userData = BattleMapData.Instance.GetUserInfoByUserID(playerID);
        SpaceBattleMapStage stage = SpaceBattleMap.area.GetStage(userData.battlePositionData.last_play_stage_number);
        BattleDB.AreaSetting areaSetting = BattleDB.f_GetAreaSettingDataByAreaID(SpaceBattleMap.area.areaID, userData.battlePositionData.last_play_stage_number);
        ProtocolBattle.StageLayout layout = BattleMapData.Instance.GetStageInfo(userData.battlePositionData.last_play_stage_number);

        bool isWin = false;
        // isWin is true only when no other claim blocks it and the stage's setting player_number
        // differs from this user's. Example: a user with player_number 3 on a stage with setting
        // player_number 0 and no layout gets isWin true and offset (-0.5, -0.8, 0). On a stage
        // with setting player_number 3, the same user gets offsetPos[0].
        if (layout == null || layout.stageData == null || layout.stageData.open_user_id != playerID) // クリアユーザ登録がない or 自分以外である
        {
            if (areaSetting.player_number != userData.player_number)
            {
                isWin = true;
            }
        }

        // Takes x and y from the stage and z from the parent. last_play_stage_number must name a
        // stage of the current area, or stage is null here.
        Vector3 pos = new Vector3(stage.transform.position.x, stage.transform.position.y, transform.parent.position.z);

        if(isWin == true)
        {
            // Indexes offsetPos, so player_number must be between 0 and 4.
            pos += offsetPos[userData.player_number];
        }
        else
        {
            pos += offsetPos[0];
        }

        transform.position = pos;

        model.ChangeState((isWin) ? "idle_win" : "idle");
    }

    #endregion
    #region InnerFunc
    /// <summary>
    /// Checks model.isLoaded once per frame at the end of the frame, then reapplies the position
    /// and state after the model is ready.
    /// </summary>
    private IEnumerator WaitLoad()
    {
        while (model.isLoaded == false)
        {
            yield return new WaitForEndOfFrame();
        }

        SetPlayerInfo();
    }
    #endregion
}
