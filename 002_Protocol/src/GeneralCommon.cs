/*
 * Base for UI screens that share their GameObject with a PopupWindow. Subclasses override
 * f_SetUIGeneral to fill their widgets, using protected helpers that find children by transform
 * path and cache each found GameObject, Text, Button or ImageList per path. Screens are linked
 * through backGeneral. f_CloseChain and f_CloseQuickChain record this screen on the next one
 * before handing over, and f_BackChain later closes back to the recorded screen, or simply closes
 * when none is set. The close button and left footer button default to that back step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
public class GeneralCommon : MonoBehaviour
{
	#region Data Members
	protected const string KeyWidgets = "Panel/Window/Widgets/";
	protected const string KeyFixedWidgets = "Panel/FixedWidgets/";

	protected GeneralCommon backGeneral;

	/// <summary>
	/// Per-path caches. An entry is added only when a lookup succeeds, so a path that is missing is
	/// searched again on every call.
	/// </summary>
	System.Collections.Generic.Dictionary<string, GameObject> dicObject = new System.Collections.Generic.Dictionary<string, GameObject>();
	System.Collections.Generic.Dictionary<string, Text> dicText = new System.Collections.Generic.Dictionary<string, Text>();
	System.Collections.Generic.Dictionary<string, Button> dicButton = new System.Collections.Generic.Dictionary<string, Button>();
    System.Collections.Generic.Dictionary<string, ImageList> dicImageList = new System.Collections.Generic.Dictionary<string, ImageList>();
    #endregion

    #region Properties
    /// <summary>
    /// Resolved with GetComponent on each access rather than stored.
    /// </summary>
    public PopupWindow popWindow { get { return GetComponent<PopupWindow>(); } }
	#endregion

	#region Virtual Initialize Method
	public virtual void f_SetUIGeneral()
	{
	}

	public virtual void f_UpdateUI()
	{
		// The default refresh just reruns the subclass's setup.
		f_SetUIGeneral();
	}

	public virtual void f_SetBackGeneral(GeneralCommon _backGeneral)
	{
		backGeneral = _backGeneral;
	}

	public virtual PopupWindow f_InitWindow()
	{
		return popWindow;
	}
	#endregion

	#region Virtual Button Method
	public virtual void f_OnClick_CloseButton()
	{
		f_BackChain();
	}

	public virtual void f_OnClick_FooterLeft()
	{
		f_BackChain();
	}

	public virtual void f_OnClick_FooterCenter()
	{
	}

	public virtual void f_OnClick_FooterRight()
	{
	}
	#endregion

	#region Method
	/// <summary>
	/// オブジェクト取得
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="_key">Key.</param>
	protected GameObject f_GetGameObject(string _key)
	{
		GameObject _object = null;
		if (!dicObject.TryGetValue(_key, out _object))
		{
			// Transform.Find takes a slash-separated path relative to this transform, such as a
			// KeyWidgets-prefixed name.
			Transform _child = this.transform.Find(_key);
			if (_child != null)
			{
				_object = _child.gameObject;
				dicObject[_key] = _object;
			}
		}

		return _object;
	}

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	/// <returns>The component.</returns>
	/// <param name="_key">Key.</param>
	/// <typeparam name="T">コンポーネントのタイプ</typeparam>
	protected T f_GetComponent<T>(string _key)
	{
		GameObject _object = f_GetGameObject(_key);
		if (_object != null)
		{
			return _object.GetComponent<T>();
		}

		// When there is no child at the path, the result is default(T), which is null for
		// component types.
		return default(T);
	}

	/// <summary>
	/// テキストに文字列をセット
	/// </summary>
	/// <param name="_key">キー.</param>
	/// <param name="_text">テキスト.</param>
	protected void f_SetText(string _key, string _text)
	{
		Text _comText = null;
		// Text is cached apart from the GameObject, so repeated writes skip both Find and
		// GetComponent. A child without a Text component adds no entry, and the call does nothing.
		if (!dicText.TryGetValue(_key, out _comText))
		{
			_comText = f_GetComponent<Text>(_key);
			if (_comText != null)
			{
				dicText[_key] = _comText;
			}
		}
		if (_comText != null)
		{
			_comText.text = _text;
		}
	}

	/// <summary>
	/// テキストの文字色変更
	/// </summary>
	/// <param name="_key">キー.</param>
	/// <param name="_color">カラー.</param>
	protected void f_SetTextColor(string _key, Color _color)
	{
		Text _comText = null;
		// Shares dicText with f_SetText, so either method fills the cache for the other.
		if (!dicText.TryGetValue(_key, out _comText))
		{
			_comText = f_GetComponent<Text>(_key);
			if (_comText != null)
			{
				dicText[_key] = _comText;
			}
		}
		if (_comText != null)
		{
			_comText.color = _color;
		}
	}

	/// <summary>
	/// ボタンのActive
	/// </summary>
	/// <param name="_key">キー.</param>
	/// <param name="_interactable">ボタンActive.</param>
	protected void f_SetButton(string _key, bool _interactable)
	{
		Button _button = null;
		if (!dicButton.TryGetValue(_key, out _button))
		{
			_button = f_GetComponent<Button>(_key);
			if (_button != null)
			{
				dicButton[_key] = _button;
			}
		}
		if (_button != null)
		{
			// A value of false keeps the button visible but stops it responding to clicks.
			_button.interactable = _interactable;
		}
	}



    /// <summary>
    /// Imageを切り替える
    /// </summary>
    protected void f_ChangeImageList(string _key, int _index)
    {
        ImageList _list = null;
        if (!dicImageList.TryGetValue(_key, out _list))
        {
            _list = f_GetComponent<ImageList>(_key);
            if (_list != null)
            {
                dicImageList[_key] = _list;
            }
        }
        if (_list != null)
        {
            _list.Change(_index);
        }
    }






    /// <summary>
    /// コンポーネントのActive
    /// </summary>
    /// <param name="_key">キー.</param>
    /// <param name="_active">Active.</param>
    protected void f_SetActive(string _key, bool _active)
	{
		GameObject _object = f_GetGameObject(_key);
		if (_object != null)
		{
			_object.SetActive(_active);
		}
	}

	/// <summary>
	/// 名前の末尾を取得
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name="_name">名前.</param>
	protected int f_GetIndex(string _name)
	{
		// The part after the last '.' is parsed; e.g. "Item.3" gives 3. Split always yields at
		// least one element, and a failed parse leaves index at 0 because TryParse resets its out
		// value, so "Item" gives 0.
		int index = -1;

		string[] _strs = _name.Split('.');
		if (_strs.Length > 0)
		{
			int.TryParse(_strs.Last(), out index);
		}

		return index;
	}

	/// <summary>
	/// オブジェクト名の末尾を取得
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name="_o_object">対象オブジェクト.</param>
	protected int f_GetIndex(GameObject _o_object)
	{
		if (_o_object == null)
		{
			// Only a null object yields -1.
			return -1;
		}

		return f_GetIndex(_o_object.name);
	}

	/// <summary>
	/// Closes chain.
	/// </summary>
	/// <param name="_nextGeneral">Next general.</param>
	public void f_CloseChain(GeneralCommon _nextGeneral)
	{
		// The next screen records this one before the transition, so its f_BackChain can return
		// here.
		_nextGeneral.f_SetBackGeneral(this);
		popWindow.CloseChain(_nextGeneral.popWindow);
	}

	public void f_CloseQuickChain(GeneralCommon _nextGeneral)
	{
		_nextGeneral.f_SetBackGeneral(this);
		popWindow.CloseQuickChain(_nextGeneral.popWindow);
	}

	public void f_Close()
	{
		popWindow.Close();
	}

	public void f_CloseQuick()
	{
		popWindow.CloseQuick();
	}

	public virtual void f_BackChain()
	{
		// With no recorded screen, backing out just closes this window.
		if (backGeneral != null)
		{
			popWindow.CloseChain(backGeneral.popWindow);
			// Clearing the link after handing over makes it one-shot, so a second back from this
			// screen closes it plainly.
			backGeneral = null;
		}
		else
		{
			popWindow.Close();
		}
	}

	/// <summary>
	/// 画面表示
	/// </summary>
	public virtual void f_OpenWindow()
	{
		popWindow.Open();
	}

	public virtual void f_OpenWindow(GeneralCommon _backGeneral)
	{
		// Replaces any link that a chain call set before opening.
		backGeneral = _backGeneral;
		f_OpenWindow();
	}
	#endregion
}
