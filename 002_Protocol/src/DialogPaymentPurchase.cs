/*
 * Asks the player to confirm a store purchase keyed by a string product ID. Open loads
 * PaymentManager.ProductInfo from GameData and switches the layout on whether the server product
 * type is Monthly. Non-monthly products show base and bonus jewels with before/after balances.
 * Monthly ones show ticket text whose content depends on remain_days. Open also shows the VIP
 * points gained and reveals a level-up label only when those points raise the VIP level. As in the
 * exchange dialogs, Yes and No only set procPurchase and close the dialog; Closed then sends
 * SendPaymentPurchase for the stored ID or lowers the payment backdrop.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   DialogPaymentPurchase.cs

購入確認ダイアログのクラスです。
商品IDを引数としてDialogPaymentPurchase.Openメソッドを呼ぶことで
ダイアログを開き表示させます。
*/
//==============================================================================
public class DialogPaymentPurchase : MonoBehaviour
{
    public DialogBase dialog;           // ダイアログ【DialogBase】.
    public WidgetAccessor widgets;      // Widget群【WidgetAccessor】.

    // 商品情報.
    private PaymentManager.ProductInfo productInfo;

    // 購入処理の有無
    private bool procPurchase = false;

    // 商品ID.
    private string productID = string.Empty;
    
    // 商品価格.
    private string TextPriceFormat
    {
        // Every format property here is fetched from the payment table on each access, and each
        // one is used by a single string.Format in Open.
        get { return LocalizeDB.f_GetLocalize( "payment" , "Jewel_ConfirmPriceCount" ); }
    }
    
    /// <summary>
    /// Receives jewelNormal in the Normal layout.
    /// </summary>
    private string TextBaseCountFormat
    {
        get { return LocalizeDB.f_GetLocalize( "payment" , "Jewel_ConfirmBaseCount" ); }
    }

    /// <summary>
    /// Receives jewelBonus in the Normal layout.
    /// </summary>
    private string TextBonusCountFormat
    {
        get { return LocalizeDB.f_GetLocalize( "payment" , "Jewel_ConfirmBonusCount" ); }
    }

    /// <summary>
    /// Receives the current jewel balance.
    /// </summary>
    private string TextFromFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmFromCount"); }
    }

    /// <summary>
    /// Receives the balance plus productInfo.jewel.
    /// </summary>
    private string TextToFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmToCount"); }
    }

    /// <summary>
    /// Used for a first monthly purchase and receives period only.
    /// </summary>
    private string TextTicketTextFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmTicketTextFormat"); }
    }

    /// <summary>
    /// Used for a first monthly purchase and receives period and free_jewel_count.
    /// </summary>
    private string TextTicketDetailFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmTicketDetailFormat"); }
    }

    /// <summary>
    /// Used when remain_days &gt; 0 and receives period and continue_bonus_count.
    /// </summary>
    private string TextTicketContinueTextFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmTicketContinueTextFormat"); }
    }

    /// <summary>
    /// Receives continue_bonus_count and the total computed in Open.
    /// </summary>
    private string TextTicketContinueDetailFormat
    {
        get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmTicketContinueDetailFormat"); }
    }

    // VIPレベルアップ.
    private string TextVipLevelUpFormat
    {
        get { return LocalizeDB.f_GetLocalize( "payment" , "Jewel_ConfirmVipLevelUpFormat" ); }
    }

    //--------------------------------------------
    /**
     *  開く
     */
    //--------------------------------------------
    public void Open( string _productID )
    {
        // Raised first; only the No path in Closed lowers it within this class.
        GeneralRoot.payment.SetPaymentBackdrop( true );

        //ProductIDの設定
        productID = _productID;
        
        //商品情報の取得
        productInfo = GameData.GetPaymentProductInfo(productID);
        
        //消費するジュエル数
        widgets.SetText("TotalCount", productInfo.description);
        // priceDisplay is passed as it comes; the format only wraps it.
        widgets.SetText("Price", string.Format(TextPriceFormat, productInfo.priceDisplay));

        // 画像(ゲーム内に課金チケット導入)対応してのでUIを分岐
        widgets.SetItemThumb("Icon/UIItemThumb", productInfo.serverProduct.enumProductType != GameData.PaymentProductType.Monthly ? 294000001 : 295000001);
        // The same Monthly test also picks the thumbnail id above and the branch below. A new
        // product type falls into the Normal layout in all three places, so changes to one test
        // must be made in all three.
        widgets.ChangeObjectList("Switch", productInfo.serverProduct.enumProductType != GameData.PaymentProductType.Monthly ? "Normal" : "Monthly");

        // Only the active layout's widgets are filled; the hidden layout keeps whatever text it
        // had before.
        if (productInfo.serverProduct.enumProductType != GameData.PaymentProductType.Monthly)
        {
            // ジュエル
            widgets.SetText("Switch/Normal/BaseCount", string.Format(TextBaseCountFormat, productInfo.jewelNormal));
            // Further down, the To balance adds productInfo.jewel rather than these two fields;
            // for example 100 owned and jewel 550 shows 650.
            widgets.SetText("Switch/Normal/BonusCount", string.Format(TextBonusCountFormat, productInfo.jewelBonus));

            //現在建のジュエル
            widgets.SetText("Switch/Normal/JewelFrom/Text", string.Format(TextFromFormat, PlayerData.player.jewel));
            //演出が終わった後のジュエル
            widgets.SetText("Switch/Normal/JewelTo/Text", string.Format(TextToFormat, (PlayerData.player.jewel + productInfo.jewel)));
        }
        else
        {
            // 課金チケット
            if (productInfo.serverProduct.remain_days > 0)
            {
                // A remain_days value above zero picks the continuing text, which mentions the
                // daily continue bonus.
                widgets.SetText("Switch/Monthly/MonthlyText", string.Format(TextTicketContinueTextFormat, productInfo.serverProduct.period, productInfo.serverProduct.continue_bonus_count));
                // The total is (period + remain_days - 1) * continue_bonus_count. For example,
                // period 30, remain_days 5 and bonus 100 give 34 * 100 = 3,400.
                widgets.SetText("Switch/Monthly/MonthlyDetail", string.Format(TextTicketContinueDetailFormat, productInfo.serverProduct.continue_bonus_count, (productInfo.serverProduct.period + productInfo.serverProduct.remain_days - 1) * productInfo.serverProduct.continue_bonus_count));
            }
            else
            {
                // With remain_days at 0 or below, the first-purchase wording is used with period
                // only.
                widgets.SetText("Switch/Monthly/MonthlyText", string.Format(TextTicketTextFormat, productInfo.serverProduct.period));
                // The detail here uses free_jewel_count instead of the continue bonus.
                widgets.SetText("Switch/Monthly/MonthlyDetail", string.Format(TextTicketDetailFormat, productInfo.serverProduct.period, productInfo.serverProduct.free_jewel_count));
            }
        }

        // VIPポイント.
        widgets.SetImageValue( "VipPoint/Value" , productInfo.point );
        
        // VIPレベル.
        VipDB.Vip currentVipInfo = VipDB.GetVipByVipLevel( PlayerData.player.vip );
        // The level is found from the cumulative vip_amount plus this product's points, not from
        // the current level.
        VipDB.Vip newVipInfo = VipDB.GetVipByPoint(PlayerData.player.vip_amount + productInfo.point);
        // For example, a player at vip 2 whose new total reaches the vip 3 threshold sees the
        // label; a player who stays at vip 2 does not.
        if (currentVipInfo.vip < newVipInfo.vip)
        {
            // The text is only rewritten when the level rises; otherwise the label is hidden on
            // the next line.
            widgets.SetText( "VipLevel" , string.Format( TextVipLevelUpFormat , newVipInfo.vip ) );
        }
        // Hiding on the same test keeps a label from an earlier Open from showing for a product
        // that causes no level-up.
        widgets.SetActive("VipLevel", (currentVipInfo.vip < newVipInfo.vip));
        
        dialog.Open();
    }
    
    //--------------------------------------------
    /**
     *  完全に閉じた直後の処理
     */
    //--------------------------------------------
    public void Closed()
    {
        //　購入処理の成否に応じて処理を分岐する.
        if ( procPurchase == true )
        {
            // Sends the string productID stored by Open.
            GeneralRoot.payment.SendPaymentPurchase( productID );
        }
        else
        {
            GeneralRoot.payment.SetPaymentBackdrop( false );
        }
    }
    
    
    public void OnClickYes()
    {
        // Closed reads this after the close, so it must be set first.
        procPurchase = true;
        dialog.Close( false );
    }
    
    
    public void OnClickNo()
    {
        // An explicit reset so that Closed lowers the backdrop even after an earlier Yes.
        procPurchase = false;
        dialog.Close( false );
    }
}
