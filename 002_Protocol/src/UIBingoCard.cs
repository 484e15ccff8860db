/*
 * Controls one bingo card's look through two image lists switched by state name: the card face and
 * the stamp, plus an optional caption. The Set methods put the card into a state without
 * animation. PushStamp switches to the red stamp and plays a scale tween and a sound during the
 * live stamping sequence.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ビンゴのカード
/// </summary>
public class UIBingoCard : MonoBehaviour
{
	/// <summary>
	/// カード番号
	/// </summary>
	public int index;

	[Header("Widgets")]
    /// <summary>
    /// ボタン
    /// </summary>
    public ButtonEx button;

    /// <summary>
    /// カード
    /// </summary>
    public ImageList card;
    /// <summary>
    /// スタンプ
    /// </summary>
    public ImageList stamp;
    /// <summary>
    /// スタンプの下のテキスト
    /// </summary>
    public Text message;

    /// <summary>
    /// 初期化して通常状態
    /// </summary>
    public void SetNormal(bool _stamp, string _message = "")
    {
        card.Change("Normal");
        stamp.Change(_stamp ? "Normal" : "None");

        // A null or empty message leaves the caption's text and active state untouched, so a
        // caption shown earlier stays visible.
        if (!string.IsNullOrEmpty(_message))
        {
            message.gameObject.SetActive(true);
            message.text = _message;
        }
    }

    /// <summary>
    /// 初期化して通常状態（赤少し大きい）
    /// </summary>
    public void SetNormalRed(bool _stamp, string _message = "")
    {
        card.Change("Normal");
        stamp.Change(_stamp ? "NormalRed" : "None");

        if (!string.IsNullOrEmpty(_message))
        {
            message.gameObject.SetActive(true);
            message.text = _message;
        }
    }

    /// <summary>
    /// 初期化してハイライト状態
    /// </summary>
    public void SetHighlight(bool _stamp, string _message = "")
    {
        card.Change("Highlight");
        stamp.Change(_stamp ? "Highlight" : "None");

        if (!string.IsNullOrEmpty(_message))
        {
            message.gameObject.SetActive(true);
            message.text = _message;
        }
    }

    /// <summary>
    /// 初期化してフリー状態
    /// </summary>
    public void SetFree(string _message = "")
    {
        card.Change("Free");
        // The free state uses the Free stamp image in every case and has no unstamped variant.
        stamp.Change("Free");

        if (!string.IsNullOrEmpty(_message))
        {
            message.gameObject.SetActive(true);
            message.text = _message;
        }
    }

    /// <summary>
    /// スタンプを押す
    /// </summary>
    public void PushStamp()
    {
        stamp.Change("NormalRed");
        // The stamp object is expected to carry a ScaleTween component, which plays the press
        // animation.
        stamp.GetComponent<ScaleTween>().Play();
        AudioManager.f_PlaySE("OyatsuGet");
    }
}
