/*
 * Shows paged tutorial messages for a Lua script. The script clears the list, adds Message pages
 * (text plus picture key), opens the window and shows the messages; co_show_messages plays the
 * balloon and then types the current page. OnWritten, called when typing ends, enables the buttons
 * and marks all pages read once the last page is written. Until then the close button acts as
 * Next, and afterwards it calls cb_touch, which ends the block that ub_touch set. message_list,
 * message_page and message_readall are shared by all of these.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Extra.UI;

public class LuaCompoTutoWindow : LuaComponent
{
	#region Serialize
	
	[Header("Widgets")]
	public PopupWindow window;
	public UIPaginateButton paginate;
	public ButtonEx closeButton;
	public Text title;
	public Text pageNo;
	public ImageList character; // 下絵
	public ScaleTween balloon;
	public TextTypeWriter typeWriter;
	public ImageList picture; // 右の絵
	
	[Header("Params")]
	public List<Message> message_list = new List<Message>();
	/// <summary>
	/// This is a zero-based index into message_list; the page counter shows it plus one.
	/// </summary>
	public int message_page;
	/// <summary>
	/// Set once the last page has been written, and it stays true while paging back until
	/// uf_clear_message or ResetComponent clears it.
	/// </summary>
	public bool message_readall;
	
	#endregion // Serialize

	#region Asynchronous names
	
	private string str_ub_touch = "ub_touch";
	private string str_uf_clear_message = "uf_clear_message";
	private string str_uf_add_message = "uf_add_message";
	private string str_uf_show_messages = "uf_show_messages";
	private string str_ua_write_message = "ua_write_message";
	private string str_ua_erase_message = "ua_erase_message";
	private string str_uf_set_picture = "uf_set_picture";
	private string str_uf_set_title = "uf_set_title";
	private string str_ua_open_window = "ua_open_window";
	private string str_ua_close_window = "ua_close_window";
	
	#endregion // Asynchronous names
	
	#region Public functions
	
	public class Message
	{
		public string message;
		public string picture;
		
		public Message(string _message, string _picture)
		{
			message = _message;
			picture = _picture;
		}
	}
	
	#endregion // Public functions
	
	#region LuaComponent functions
	
	public override void RegistComponent()
	{
		base.RegistComponent();
	}

	public override void ResetComponent()
	{
		base.ResetComponent();
		
		message_readall = false;
		window.Initialize(true);
		paginate.Initialize();
		typeWriter.Initialize();
		SetPicture(string.Empty);
	}

	#endregion // LuaComponent functions
	
	#region Callback functions

	public void ub_touch()
	{
		VerboseFuncName(str_ub_touch);
		
		// OnClick_SkipScreen のために attach_Onclick する
		isBlocking = true;
	}

	public void cb_touch() // async call
	{
		typeWriter.skipButton.gameObject.SetActive(false); // hide skipButton manualy
		isBlocking = false;
	}
	
	public void uf_clear_message()
	{
		VerboseFuncName(str_uf_clear_message);
		
		message_list.Clear();

		message_page = 0;
		message_readall = false;

		// タイプライターをリセット
		typeWriter.Initialize(); // or Finish
		SetPicture(string.Empty);
	}

	public void uf_add_message(string _message, string _picture)
	{
		VerboseFuncName(str_uf_add_message, _message, _picture);
		
		// Null or empty texts are dropped, so they never count as pages.
		if (!string.IsNullOrEmpty(_message))
		{
			message_list.Add(new Message(_message, _picture));
		}
	}
	
	public void uf_show_messages()
	{
		VerboseFuncName(str_uf_show_messages);
		
		// Showing always restarts at the first page; StartTypeWriter needs at least one message in
		// the list.
		message_page = 0;
		StartCoroutine("co_show_messages");
	}

	IEnumerator co_show_messages()
	{
		// The balloon starts 0.2 s after the call and typing starts 0.5 s after it.
		yield return new WaitForSeconds(0.2f);

		balloon.Play();

		yield return new WaitForSeconds(0.3f);
		
		StartTypeWriter();
	}

	public void ua_write_message(string _message)
	{
		VerboseFuncName(str_ua_write_message);
		
		if (AddAsync(str_ua_write_message))
		{
			// 顔絵と名前
			SetPicture(message_list[message_page].picture);
			
			// 文字送り
			typeWriter.Write(message_list[message_page].message);
		}
	}
	public void cb_write_message()
	{
		RemoveAsync(str_ua_write_message);
	}


	public void ua_erase_message()
	{
		VerboseFuncName(str_ua_erase_message);
		
		if (AddAsync(str_ua_erase_message))
		{
			typeWriter.Erase();
		}
	}
	public void cb_erase_message()
	{
		RemoveAsync(str_ua_erase_message);
	}

	public void uf_set_picture(string _key)
	{
		VerboseFuncName(str_uf_set_picture);
		
		// 顔絵と名前
		SetPicture(_key);
	}

	public void uf_set_title(string _title)
	{
		VerboseFuncName(str_uf_set_title);
		
		title.text = _title;
	}

	public void ua_open_window()
	{
		VerboseFuncName(str_ua_open_window);
		
		if (AddAsync(str_ua_open_window))
		{
			// The balloon starts at zero scale so it stays hidden until balloon.Play grows it.
			balloon.transform.localScale = Vector3.zero;
			window.Open();

			// 複数ページあるなら
			if (message_list.Count > 1)
			{
				paginate.Open(false);
			}
			
			InteractableButtons(false);

			// 顔絵と名前
			SetPicture(string.Empty);
			UpdateWidgets();
		}
	}
	public void cb_open_window()
	{
		RemoveAsync(str_ua_open_window);
	}

	public void ua_close_window()
	{
		VerboseFuncName(str_ua_close_window);
		
		if (AddAsync(str_ua_close_window))
		{
			window.Close();

			// 複数ページあるなら
			if (message_list.Count > 1)
			{
				paginate.Close(false);
			}
		}
	}
	public void cb_close_window()
	{
		RemoveAsync(str_ua_close_window);
	}
	
	#endregion // Callback functions
	
	#region Private functions
	
	// 文字送りの右の顔絵
	private void SetPicture(string _key)
	{
		// An empty or unknown key hides the picture and gives the text the full width. Otherwise
		// the text's left edge moves past the sprite plus 10 px, for example a 120 px sprite gives
		// an offsetMin x of 130.
		if (picture.Contains(_key))
		{
			picture.Change(_key);
			picture.gameObject.SetActive(true);
			((RectTransform)typeWriter.transform).offsetMin = new Vector2(picture.image.sprite.rect.width + 10, 0.0f);
		}
		else
		{
			picture.gameObject.SetActive(false);
			((RectTransform)typeWriter.transform).offsetMin = new Vector2(0.0f, 0.0f);
		}
	}
	
	// 文字送りを開始
	private void StartTypeWriter()
	{
		UpdateWidgets();
		InteractableButtons(false);
		
		// 顔絵と名前
		SetPicture(message_list[message_page].picture);
		
		// 文字送り
		typeWriter.Write(message_list[message_page].message);
	}
	
	private void UpdateWidgets()
	{
		// ページ表示
		if (message_list.Count > 1)
		{
			pageNo.transform.parent.gameObject.SetActive(true);
			// Example: the second of three pages shows "2/3".
			pageNo.text = "" + (message_page + 1) + "/" + message_list.Count;
		}
		else
		{
			pageNo.transform.parent.gameObject.SetActive(false);
		}
		
		// 閉じるとき
		if (message_page < message_list.Count-1 && !message_readall)
		{
			closeButton.text.text = "次へ";
		}
		else
		{
			closeButton.text.text = "閉じる";
		}
		
		// 消去中は処理しない
		closeButton.interactable = false;
	}
	
	private void InteractableButtons(bool _flag)
	{
		// Example with three pages on page index 1 while typing: prev and next are enabled, and
		// close stays disabled until message_readall is set or OnWritten passes true.
		paginate.prevButton.interactable = (message_page > 0);
		paginate.nextButton.interactable = (message_page < message_list.Count-1);
		closeButton.interactable = (message_readall || _flag);
	}

	#endregion // Private functions
	
	#region Onclick callback functions
	
	// 文字送りが終端に到達したコールバック
	public void OnWritten()
	{
		// 最後のページなら、すべて読まれた
		if (message_page == message_list.Count-1)
		{
			message_readall = true;
		}
		
		InteractableButtons(true);
	}
	
	// 画面クリック
	public void OnClick_SkipScreen()
	{
		// スキップ時はMskipTimeの値を弾かないので Finish でスキップ
		typeWriter.Finish();
	}
	
	// 閉じるボタンの選択コールバック
	public void OnClick_CloseButton()
	{
		// Before all pages have been read, the close button goes to the next page, and on the last
		// page it does nothing. OnWritten sets message_readall on that page first, which is what
		// lets the button end the touch.
		if (!message_readall)
		{
			// False時は次へ押下と同じ扱い
			OnClick_NextButton();
		}
		else
		{
			// すべて読んだなら
			cb_touch();
		}
	}
	
	// 戻るボタン押下
	public void OnClick_PrevButton()
	{
		if (message_page > 0)
		{
			// Every page change retypes the page from the beginning and disables close again until
			// typing ends.
			message_page--;
			StartTypeWriter();
		}
	}

	// 進むボタン押下
	public void OnClick_NextButton()
	{
		if (message_page < message_list.Count-1)
		{
			message_page++;
			StartTypeWriter();
		}
	}
	
	#endregion // Onclick callback functions
}
