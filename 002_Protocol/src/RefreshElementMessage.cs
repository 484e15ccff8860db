using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メッセージ格納用の表示要素.
/// </summary>
public class RefreshElementMessage : MonoBehaviour
{
	/// <summary>
	/// 1行に収まる文字数.
	/// </summary>
	private const int MaxWidthCharaCount = 20;

    /// <summary>
    /// セルの高さ.
    /// </summary>
	public LayoutElement layoutElement;

	/// <summary>
	/// メッセージ用テキスト.
	/// </summary>
	public Text textMessage;

	/// <summary>
	/// 日付用テキスト.
	/// </summary>
	public Text textTime;

	/// <summary>
	/// このバルーンが管理しているゲームオブジェクト(プレハブ).
	/// </summary>
	public RectTransform transformPrefab;

	/// <summary>
	/// 表示アニメーション等のトランスフォーム.
	/// </summary>
	public RectTransform transformBalloon;

	/// <summary>
	/// メッセージを格納するウィンドウのトランスフォーム.
	/// </summary>
	public RectTransform transformMessage;

	/// <summary>
	/// 要素に合わせてメッセージ枠のサイズを変更する.
	/// </summary>
	/// <returns>メッセージ枠の高さ.</returns>
	/// <param name="_message">メッセージ内容.</param>
	/// <param name="_time">登録時間.</param>
	public float SetFriendMessage(string _message, long _time)
	{
		SetMessage(_message, _time);
        
		// This returns the minHeight that SetHeight has just set.
		return GetHeight();
	}

	/// <summary>
	/// メッセージウインドウの高さを取得する.
	/// </summary>
	/// <returns>The height.</returns>
	public float GetHeight()
	{
		return layoutElement.minHeight;
	}

	/// <summary>
    /// メッセージ格納.
    /// </summary>
	/// <param name="_message">メッセージ内容.</param>
	/// <param name="_time">登録時間.</param>
	private void SetMessage(string _message, long _time)
	{
		// メッセージを格納.
		textMessage.text = GetMessageFormat(_message);

		// 登録時間を格納.
		textTime.text = GetMessageTime(_time);

		// メッセージサイズを変更する.
		SetHeight();
	}

	/// <summary>
	/// メッセージを一定文字で区切る.
	/// </summary>
	/// <returns>編集したメッセージ.</returns>
	/// <param name="_message">メッセージ.</param>
	private string GetMessageFormat(string _message)
	{
		string message = string.Empty;
		var count = 0;
		// A break is inserted after every 20 characters since the last break, and an existing '\n'
		// resets the count. For example, 45 characters with no newlines become lines of 20, 20 and
		// 5. A break is added only when another character follows, so exactly 20 characters gets
		// no trailing break.
		for(int i = 0; i < _message.Length; ++i)
		{
			// 最大文字数を超えたら改行する.
			if(count >= MaxWidthCharaCount)
			{
				// 改行を範囲内の文字列に挿入.
				message += "\n";
				count = 0;
			}
			
			// 現在の文字列.
			var text = _message[i];
			
			// 現在の文字列を格納.
			message += text;

			// 文字カウント.
			if(text == '\n')
			{
				// すでに改行されているので文字カウントをリセット.
				count = 0;
			}
			else
			{
				// カウントを進める.
				count++;
			}
		}

		return message;
	}

	/// <summary>
	/// 日付の文字列を編集する.
	/// </summary>
	/// <returns>編集した文字列.</returns>
	/// <param name="_time">時間.</param>
	private string GetMessageTime(long _time)
	{
		// 送信日時.
		var t1 = PlayerData.f_ConvertDateTime(_time);

		// 本日日付.
		var t2 = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());

		// A message from today shows only the time, one from this year adds month and day, and
		// older ones show the full date.
		if(t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day) return t1.ToString("HH:mm:ss");
		if(t1.Year == t2.Year) return t1.ToString("MM/dd HH:mm:ss");

		return t1.ToString("yyyy/MM/dd HH:mm:ss");
	}

	/// <summary>
	/// メッセージウインドウの高さを指定する.
	/// </summary>
	private void SetHeight()
	{
		// 要素の高さ = テキスト欄のサイズ + 余白 + 送信日時テキストのサイズ.
        layoutElement.minHeight = textMessage.preferredHeight + 30f + 40f;
		// The message frame follows the text's preferred height, while the cell's minHeight adds
		// 30 for margin and 40 for the time text, e.g. 100 becomes 170.
		transformMessage.sizeDelta = new Vector2(transformMessage.sizeDelta.x, textMessage.preferredHeight);
	}
}
