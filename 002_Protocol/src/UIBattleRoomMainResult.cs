/*
 * Shows the battle result for up to four players under playerRoot and sends a good to another
 * player on request. SetParam fills child objects named Player1 to Player4 in the order of the
 * result data and hides the unused ones. InitResult and EndResult register and release the good
 * reply handler; the handler makes no change whether the reply succeeds or fails.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleRoomMainResult : MonoBehaviour {

    public Transform playerRoot;

    /// <summary>
    /// Kept from SetParam so that OnClick_Good can find the user ID by the same index.
    /// </summary>
    private ProtocolBattle.ResultUserData[] resultUserDatas;



    // life-cycle
    // Use this for initialization
    void Awake() {
    }
    
    void Start () {
    }
    
    void Update () {
    }



    // on click action
    public void OnClick_Good(int _index) {
        // Needs SetParam to have run first. _index is the position in the result data, so 0 means
        // Player1.
        NetworkManager.f_Request(new ProtocolPlayer.SendGoodNyan(resultUserDatas[_index].open_user_id));
    }



    // def
    public void InitResult() {
        RegistProtocol();
    }

    public void EndResult() {
        ReleaseProtocol();
    }



    // method
    public void SetParam(ProtocolBattle.RecvBattleResult _result) {
        this.resultUserDatas = _result.resultUserDatas;

        for(int i = 0; i < resultUserDatas.Length; i++) {
            // Slot names start at 1: entry 0 fills Player1 and is shown with rank 1.
            Transform rootHandle = playerRoot.Find("Player" + (i + 1));
            rootHandle.gameObject.SetActive(true);

            GameObjectList rankList = rootHandle.Find("RankList").GetComponent<GameObjectList>();
            rankList.Change((i + 1).ToString());

            UITamaNekoThumb icon = rootHandle.Find("TamanekoIcon/UITamaNekoThumb").GetComponent<UITamaNekoThumb>();
            icon.SetById(resultUserDatas[i].profile_character_id);

            Text levelText = rootHandle.Find("TamanekoIcon/LevelText").GetComponent<Text>();
            levelText.text = "LV" + resultUserDatas[i].user_level;

            Text userName = rootHandle.Find("UserName").GetComponent<Text>();
            userName.text = resultUserDatas[i].user_name;

            GameObjectList playList = rootHandle.Find("PlayList").GetComponent<GameObjectList>();
            // Players with no shots get the NoPlay view and skip the mass and score fields.
            playList.Change(resultUserDatas[i].shooting_count > 0 ? "Play" : "NoPlay");

            if(resultUserDatas[i].shooting_count > 0) {
                ImageList massList = rootHandle.Find("PlayList/Play/Mass/MassList").GetComponent<ImageList>();
                massList.Change(resultUserDatas[i].player_number.ToString());

                Text massCount = rootHandle.Find("PlayList/Play/Mass/CountText").GetComponent<Text>();
                massCount.text = "x" + resultUserDatas[i].stage_count;

                Text totalScore = rootHandle.Find("PlayList/Play/TotalScore/ScoreText").GetComponent<Text>();
                totalScore.text = resultUserDatas[i].total_score.ToString();
            }

            // The local player's own entry shows its reward. Every other entry shows a good
            // button, which is enabled only when enable_good is 1.
            if(resultUserDatas[i].open_user_id == PlayerData.player.player_id) {
                GameObjectList rewardGoodList = rootHandle.Find("RewardGoodList").GetComponent<GameObjectList>();
                rewardGoodList.Change("Reward");

                UIItemThumb itemIcon = rootHandle.Find("RewardGoodList/Reward/UIItemThumb").GetComponent<UIItemThumb>();
                itemIcon.SetById(resultUserDatas[i].reward_id);

                Text itemCount = rootHandle.Find("RewardGoodList/Reward/CountText").GetComponent<Text>();
                itemCount.text = resultUserDatas[i].reward_count.ToString();
            }
            else {
                GameObjectList rewardGoodList = rootHandle.Find("RewardGoodList").GetComponent<GameObjectList>();
                rewardGoodList.Change("Good");

                ButtonEx goodButton = rootHandle.Find("RewardGoodList/ButtonGood").GetComponent<ButtonEx>();
                goodButton.interactable = resultUserDatas[i].enable_good == 1;
            }
        }

        // Hides the slots past the data; with 3 results, only Player4 is hidden.
        for(int i = resultUserDatas.Length; i < 4; i++) {
            playerRoot.Find("Player" + (i + 1)).gameObject.SetActive(false);
        }
    }



    // callback
    private void RecvCallback_SendGood(Protocol.NetworkRecvData _recv) {
        ProtocolPlayer.RecvGoodNyan data = (ProtocolPlayer.RecvGoodNyan)_recv;

        if(data.apiSuccess) {
            // none. 
        }
    }



    // protocol
    private void RegistProtocol() {
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_SendGood);
    }

    private void ReleaseProtocol() {
        NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_SendGood);
    }
}
