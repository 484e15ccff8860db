/*
 * Shows the player's current VIP level and its bonus text, plays a sound once opened, and closes
 * on OK. Open stores a caller's callback, and Closed invokes it after the dialog has closed. The
 * callback is then cleared, so each Open leads to at most one call.
 */
using UnityEngine;

//==============================================================================
/**
@file   DialogVipUp.cs

vip昇格確認ダイアログの機能をサポートするクラスです。
*/
//==============================================================================
public class DialogVipUp : MonoBehaviour
{
    public DialogBase dialog;         // ダイアログ【DialogBase】.
    public WidgetAccessor widgets;     // Widget群【WidgetAccessor】.

    /// <summary>
    /// Set only by Open and may be null; Closed skips the call in that case.
    /// </summary>
    System.Action callback;

    //------------------------------------------
    /**
     *  開く
     */
    //------------------------------------------
     public void Open( System.Action _callback )
    {
        // A second Open before Closed replaces the earlier callback, so only the latest one runs.
        callback = _callback;

        // Reads the level already in PlayerData, so the caller must have updated it before
        // opening.
        VipDB.Vip vipInfo = VipDB.GetVipByVipLevel( PlayerData.player.vip );
        // vip
        widgets.SetImageValue( "VipLvUp/VipLvUp/VipRedCloth/LevelValue" , vipInfo.vip );
        // vipボーナス説明文
        widgets.SetText( "Detail/Text" , VipDB.GetVipBonusTextByVip(PlayerData.player.vip) );

        // ダイアログを開く.
        dialog.Open();
    }

    //------------------------------------------
    /**
     *  開いた直後
     */
    //------------------------------------------
    public void Opened()
    {
        // SE再生
        AudioManager.f_PlaySE( "VipLevelup" );
    }
    
    //------------------------------------------
    /**
     *  完全に閉じた直後の処理
     */
    //------------------------------------------
    public void Closed()
    {
        // コールバックを呼ぶ
        if(null != callback)
        {
            callback();
            // Cleared after the call so that a repeated Closed does not run it again.
            callback = null;
        }
    }
    
    // ボタンが押されたときに呼び出される関数
    public void OnClickOk()
    {
        // ダイアログを閉じる
        dialog.Close( false );
    }
}
