/*
 * Shows one friend achievement in a dialog. Open stores the friend sequence number and the close
 * callback, fills the widgets from the PlayerData achievement record, and then opens the
 * DialogBase. The record supplies a user header, a progress counter and gauge, a reward thumbnail
 * chosen by reward type, and a remaining-time text measured against the server clock. Closed hands
 * control back through the callback stored by Open, so Open must run before the dialog closes.
 */
using UnityEngine;
using Extra.UI;

public class DialogFriendMission : MonoBehaviour {
    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public DialogBase dialog;

    public WidgetAccessor widgets;

    //-----------------------------------------------------------------------
    // メンバ変数
    //-----------------------------------------------------------------------
    int friendSeq = 0;
    /// <summary>
    /// Set by Open and invoked by Closed.
    /// </summary>
    System.Action callbackClose;

    //-----------------------------------------------------------------------
    // アクセサ
    //-----------------------------------------------------------------------
    string TextLastLoginFormatDays {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatDays"); }
    }

    string TextLimitFormat {
        get { return LocalizeDB.f_GetLocalize("achievement", "Friend_Timelimit"); }
    }

    //-----------------------------------------------------------------------
    // Public
    //-----------------------------------------------------------------------
    public void Open(int _friendSeq, System.Action _callback) {
        this.friendSeq = _friendSeq;
        this.callbackClose = _callback;

        // Widgets are filled before dialog.Open, so the dialog appears already populated. If no
        // record is found, SetInfo only logs a warning, and the dialog still opens with whatever
        // the widgets held before.
        SetInfo();

        dialog.Open();
    }

    public void Close() {
        dialog.Close();
    }

    //-----------------------------------------------------------------------
    // コールバック
    //-----------------------------------------------------------------------
    public void Closed() {
        callbackClose();
    }

    //-----------------------------------------------------------------------
    // 内部
    //-----------------------------------------------------------------------
    private void SetInfo() {
        var info = PlayerData.f_GetFriendAchievementInfo(friendSeq);
        if (info == null) {
            Debug.LogWarning("not found friend achievement");
            return;
        }

        widgets.SetText("UserName", info.user_info.user_name);
        widgets.SetTamanekoThumb("UserIcon/UserThumb", info.user_info.profile_character_id);
        widgets.SetImageValue("UserIcon/UserLevel", info.user_info.user_level);
        widgets.ChangeImageList("UserIcon/CategoryIcon", PlayerDB.f_GetRankByLevel(info.user_info.user_level));


		widgets.SetText("Title", info.localizeDB.title);
        // When status is 3, the numerator shows the target count instead of progress, so a cleared
        // achievement with a count of 10 reads "10/10" whatever progress holds.
        widgets.SetText("Progress", string.Format("{0}/{1}", info.status == 3 ? info.friendDB.achievement_count : info.progress, info.friendDB.achievement_count));
        // The gauge always uses raw progress, so progress 3 against a count of 10 gives 0.3.
        // Casting both operands to float keeps the division from truncating to 0.
        widgets.SetSlider("UIGauge", (float)(info.progress) / (float)(info.friendDB.achievement_count));
        widgets.SetActive("UIGauge/Values/Clear", info.status == 3);

        // 報酬
        var item_id = -1;
        var tama_id = -1;
        // Four reward types map to fixed item ids. Item and Oyatsu use reward_id as an item id,
        // and Tamaneko uses reward_id as a tamaneko id. Any other type leaves both ids at -1 and
        // hides both thumbnails.
        switch (info.friendDB.enumRewardType) {
            case AchievementDB.RewardType.Coin:
            item_id = 291000001;
                break;
            case AchievementDB.RewardType.NekoCan:
                item_id = 292000001;
                break;
            case AchievementDB.RewardType.Jewel:
                item_id = 294000001;
                break;
            case AchievementDB.RewardType.Item:
            case AchievementDB.RewardType.Oyatsu:
                item_id = info.friendDB.reward_id;
                break;
            case AchievementDB.RewardType.Tamaneko:
                tama_id = info.friendDB.reward_id;
                break;
            case AchievementDB.RewardType.Medal:
                item_id = 293000001;
                break;
            default:
                break;
        }
        widgets.SetActive("Reward/UIItemThumb", item_id > 0);
        widgets.SetActive("Reward/UITamaNekoThumb", tama_id > 0);
        if (item_id > 0) { widgets.SetItemThumb("Reward/UIItemThumb", item_id); }
        if (tama_id > 0) { widgets.SetTamanekoThumb("Reward/UITamaNekoThumb", tama_id); }
        // A Tamaneko reward always shows "×1", and every other type shows reward_param; for
        // example, 500 renders as "×500".
        widgets.SetText("Reward/Count", string.Format("×{0}",
            info.friendDB.enumRewardType == AchievementDB.RewardType.Tamaneko ? 1 : info.friendDB.reward_param));
        
        var time_expire = PlayerData.f_ConvertDateTime(info.expire_time);
        var time_current = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
        if (time_expire > time_current) {
            // TotalHours is cast to int, so whole days fold into the hour figure. A span of 1 day,
            // 2 hours and 30 minutes formats as 26 hours and 30 minutes.
            var span = time_expire - time_current;
            widgets.SetText("TimeLimit", string.Format(TextLimitFormat, (int)span.TotalHours, span.Minutes));
        } else {
            // An expired limit, or one equal to the current time, shows 0 hours and 0 minutes
            // instead of a negative span.
            widgets.SetText("TimeLimit", string.Format(TextLimitFormat, 0, 0));
        }
    }
}
