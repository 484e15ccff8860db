/*
 * Works the same way as the coin exchange dialog but for nekocan products. Open reads a
 * GameData.NekocanProduct by ID, shows the rate and previews of the heart and jewel balances, and
 * raises the payment backdrop. Yes and No only set procPurchase and close the dialog. Closed then
 * either sends SendNekocanExchange for the stored productID or lowers the backdrop.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   DialogNekocanExchange.cs

ネコカン交換確認ダイアログのUIクラスです。
*/
//==============================================================================
public class DialogNekocanExchange : MonoBehaviour
{
    public DialogBase dialog;           // ダイアログ【DialogBase】.
    public WidgetAccessor widgets;      // Widget群【WidgetAccessor】.

    // 商品情報.
    private GameData.NekocanProduct nekocanInfo;

    // 購入処理の有無
    private bool procPurchase = false;

    // 商品ID.
    private int productID = -1;
    
    // 商品個数.
    private string TextCountFormat
    {  
        // Read from the payment table on each access; Open fills it with exchange_count, and the
        // price format with jewel_count.
        get { return LocalizeDB.f_GetLocalize( "payment" , "Nekocan_ConfirmCountFormat" ); }
    }

    // 商品価格.
    private string TextPriceFormat
    {
        get { return LocalizeDB.f_GetLocalize( "payment" , "Nekocan_ConfirmPriceFormat" ); }
    }

    //--------------------------------------------
    /**
     *  開く
     */
    //--------------------------------------------
    public void Open( int _productID )
    {
        // The backdrop is raised before the lookup and is lowered in this class only when Closed
        // takes the No path.
        GeneralRoot.payment.SetPaymentBackdrop( true );

        //ProductIDの設定
        productID = _productID;
        //商品情報の取得
        nekocanInfo = GameData.GetNekocanProductInfo(productID);

        //購入予定のネコカン数
        widgets.SetText( "Rate/TotalCount" , string.Format(TextCountFormat,nekocanInfo.exchange_count) );
        //消費するジュエル数
        widgets.SetText( "Rate/Price" , string.Format(TextPriceFormat,nekocanInfo.jewel_count) );
        
        // The nekocan balance shown here is PlayerData.player.heart. The To value adds
        // exchange_count, for example 40 plus 10 shows 50.
        widgets.SetText( "Result/Nekocan/From/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.heart) );
        widgets.SetText( "Result/Nekocan/To/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.heart+nekocanInfo.exchange_count) );
        widgets.SetText( "Result/Jewel/From/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.jewel) );
        // Shows the jewel balance after subtracting jewel_count; nothing in PlayerData changes
        // until the request is sent.
        widgets.SetText( "Result/Jewel/To/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.jewel-nekocanInfo.jewel_count) );
        
        dialog.Open();
    }
    
    //--------------------------------------------
    /**
     *  完全に閉じた直後の処理
     */
    //--------------------------------------------
    public void Closed()
    {
        // 購入処理の成否に応じて処理を分岐する.
        if ( procPurchase == true )
        {
            // Uses the productID stored by the last Open.
            GeneralRoot.payment.SendNekocanExchange( productID );
        }
        else
        {
            GeneralRoot.payment.SetPaymentBackdrop( false );
        }
    }
    
    
    public void OnClickYes()
    {
        // This is set before Close because Closed reads it after the dialog has closed.
        procPurchase = true;
        dialog.Close( false );
    }
    
    
    public void OnClickNo()
    {
        // An explicit reset so that Closed lowers the backdrop instead of resending after an
        // earlier Yes.
        procPurchase = false;
        dialog.Close( false );
    }
}
