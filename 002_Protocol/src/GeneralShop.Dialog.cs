using UnityEngine;
using UnityEngine.UI;

using Extra.UI;
using Protocol;

/// <summary>
/// Yes/No dialog that offers a way to top up a currency; the type stored at open time picks where
/// Yes leads.
/// </summary>
public class GeneralShopDialogExchange : MonoBehaviour
{
    public DialogBase dialog;
    public WidgetAccessor widgets;
    private int type;
    private string titleText;
    private string messageText;

    /// <summary>
    /// メッセージ表示を開く
    /// </summary>
    /// <param name="_type"></param>
    public void Open(int _type)
    {
        dialog.Open();
        type = _type;
    }

    /// <summary>
    /// メッセージ表示（はい・いいえ）を開く
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_message"></param>
    /// <param name="_type"></param>
    public void OpenYesNo(string _title, string _message, int _type)
    {
        // The type must be stored before Yes is pressed, since OnClickYes reads it after the
        // dialog has closed.
        dialog.Open();
        type = _type;
        SetUI(_title, _message);
    }

    /// <summary>
    /// An event firing when <see cref="DialogBase.Close(bool)"/> done
    /// </summary>
    public void Closed()
    {

    }

    /// <summary>
    /// YESボタンを押したとき
    /// </summary>
    public void OnClickYes()
    {
        dialog.Close(false);
        // Type 1 sends the player to the coin list and type 2 to payment; any other type just
        // closes the dialog.
        if (type == 1)
        {
            GeneralRoot.popup.PushOpen("CoinList");
        }
        else if (type == 2)
        {
            GeneralRoot.payment.OpenPayment(true);
        }
    }

    /// <summary>
    /// Noボタンを押したとき
    /// </summary>
    public void OnClickNo()
    {
        dialog.Close(false);
    }

    /// <summary>
    /// UIのセット
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_message"></param>
    private void SetUI(string _title, string _message)
    {
        widgets.SetText("Title", string.Format("{0}", _title));
        widgets.SetText("Message", string.Format("{0}", _message));
    }
}
