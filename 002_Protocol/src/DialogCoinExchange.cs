/*
 * Runs the confirmation dialog for trading jewels for coins. Open looks up the coin product by its
 * integer ID, fills the rate text and the before/after balances, raises the payment backdrop and
 * opens the DialogBase. The Yes and No handlers only record the choice in procPurchase and close
 * the dialog. Closed, the after-close handler, then reads that flag: it sends the exchange for the
 * productID that Open stored, or lowers the backdrop. Open must therefore have run before Closed
 * so that productID holds the chosen product.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   DialogCoinExchange.cs

コイン交換確認ダイアログのUIクラスです。
*/
//==============================================================================
public class DialogCoinExchange : MonoBehaviour
{
    public DialogBase dialog;           // ダイアログ【DialogBase】.
    public WidgetAccessor widgets;      // Widget群【WidgetAccessor】.

    // 商品情報.
    private GameData.CoinProduct coinInfo;

    // 購入処理の有無
    private bool procPurchase = false;

    // 商品ID.
    private int productID = -1;

    // 商品個数.
    private string TextCountFormat
    {  
        // Fetched from the payment localization table on every access, not cached; Open formats it
        // with exchange_count.
        get { return LocalizeDB.f_GetLocalize( "payment" , "Coin_ConfirmCountFormat" ); }
    }

    // 商品価格.
    private string TextPriceFormat
    {
        get { return LocalizeDB.f_GetLocalize( "payment" , "Coin_ConfirmPriceFormat" ); }
    }

    //--------------------------------------------
    /**
     *  開く
     */
    //--------------------------------------------
    public void Open( int _productID )
    {
        // The backdrop goes up before any lookup. In this class only the No path in Closed lowers
        // it again; the Yes path leaves it up.
        GeneralRoot.payment.SetPaymentBackdrop( true );

        //ProductIDの設定
        productID = _productID;
        //商品情報の取得
        coinInfo = GameData.GetCoinProductInfo(productID);

        //購入予定のコイン数
        widgets.SetText( "Rate/TotalCount" , string.Format( TextCountFormat , coinInfo.exchange_count ) );
        //消費するジュエル数
        widgets.SetText( "Rate/Price" , string.Format( TextPriceFormat , coinInfo.jewel_count ) );
        
        //現在のコイン
        widgets.SetText( "Result/Coin/From/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.coin) );
        //演出が終わった後のコイン
        widgets.SetText( "Result/Coin/To/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.coin + coinInfo.exchange_count) );
        //現在のジュエル
        widgets.SetText( "Result/Jewel/From/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.jewel) );
        //演出が終わった後のジュエル
        widgets.SetText( "Result/Jewel/To/Text" , PlayerData.f_ConvertCommaSeparate(PlayerData.player.jewel - coinInfo.jewel_count) );
        
        // The To fields are only previews from cached balances, such as 1,200 coins plus
        // exchange_count 500 showing 1,700. PlayerData itself is not changed here.
        dialog.Open();
    }
    
    //--------------------------------------------
    /**
     *  完全に閉じた直後の処理
     */
    //--------------------------------------------
    public void Closed()
    {
        // コイン交換要求
        if ( procPurchase == true )
        {
            // productID is the value from the last Open, so Closed relies on Open having run
            // first.
            GeneralRoot.payment.SendCoinExchange( productID );
        }
        else
        {
            GeneralRoot.payment.SetPaymentBackdrop( false );
        }
    }
    
    
    public void OnClickYes()
    {
        // The flag must be set before Close, because Closed reads it afterwards to choose its
        // path.
        procPurchase = true;
        dialog.Close( false );
    }
    
    
    public void OnClickNo()
    {
        // Clearing the flag makes Closed lower the backdrop even if an earlier Yes had set it.
        procPurchase = false;
        dialog.Close( false );
    }
}
