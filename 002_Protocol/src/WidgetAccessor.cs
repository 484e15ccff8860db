using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// ウィジェットアクセサ
/// Reaches the widgets under this object by their '/' path ("" or string.Empty is this object
/// itself). The path lookup and its cache are GeneralCommon's; this gives them public names and
/// adds the setters for the project's own widgets. A path that finds nothing changes nothing, and
/// GetComponent/GetGameObject give null for it.
/// </summary>
public class WidgetAccessor : GeneralCommon
{
	#region Data Members
	// The colours that callers give to texts. The values are chosen here (nothing in the code
	// names them): a dark brown for normal text, and the red and blue of the target colours in
	// ShootingTargetParts. A prefab may set its own.
	[SerializeField]
	private Color m_mainColor = new Color32(68, 51, 34, 255);
	[SerializeField]
	private Color m_redColor = new Color32(221, 85, 68, 255);
	[SerializeField]
	private Color m_blueColor = new Color32(51, 136, 204, 255);
	#endregion

	#region Properties
	public Color MainColor { get { return m_mainColor; } }
	public Color RedColor { get { return m_redColor; } }
	public Color BlueColor { get { return m_blueColor; } }
	#endregion

	#region Method
	/// <summary>
	/// オブジェクト取得
	/// </summary>
	public GameObject GetGameObject(string _key)
	{
		return f_GetGameObject(_key);
	}

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	public T GetComponent<T>(string _key)
	{
		return f_GetComponent<T>(_key);
	}

	/// <summary>
	/// テキストに文字列をセット
	/// </summary>
	public void SetText(string _key, string _text)
	{
		f_SetText(_key, _text);
	}

	/// <summary>
	/// テキストの文字色変更
	/// </summary>
	public void SetTextColor(string _key, Color _color)
	{
		f_SetTextColor(_key, _color);
	}

	/// <summary>
	/// オブジェクトのActive
	/// </summary>
	public void SetActive(string _key, bool _active)
	{
		f_SetActive(_key, _active);
	}

	/// <summary>
	/// ボタンのActive
	/// </summary>
	public void SetButton(string _key, bool _interactable)
	{
		f_SetButton(_key, _interactable);
	}

	/// <summary>
	/// ボタンの入力無視 (ButtonEx.ignore)
	/// </summary>
	public void SetButtonIgnore(string _key, bool _ignore)
	{
		ButtonEx _button = f_GetComponent<ButtonEx>(_key);
		if (_button != null)
		{
			_button.ignore = _ignore;
		}
	}

	/// <summary>
	/// 数値画像に値をセット
	/// </summary>
	public void SetImageValue(string _key, int _value)
	{
		ImageValue _imageValue = f_GetComponent<ImageValue>(_key);
		if (_imageValue != null)
		{
			_imageValue.value = _value;
		}
	}

	/// <summary>
	/// スライダーに値をセット (callers give a ratio, 0 to 1)
	/// </summary>
	public void SetSlider(string _key, float _value)
	{
		Slider _slider = f_GetComponent<Slider>(_key);
		if (_slider != null)
		{
			_slider.value = _value;
		}
	}

	/// <summary>
	/// アイテムサムネイルをセット
	/// </summary>
	public void SetItemThumb(string _key, int _id)
	{
		UIItemThumb _thumb = f_GetComponent<UIItemThumb>(_key);
		if (_thumb != null)
		{
			_thumb.id = _id;
		}
	}

	/// <summary>
	/// 魂猫サムネイルをセット
	/// </summary>
	public void SetTamanekoThumb(string _key, int _id)
	{
		UITamaNekoThumb _thumb = f_GetComponent<UITamaNekoThumb>(_key);
		if (_thumb != null)
		{
			_thumb.id = _id;
		}
	}

	/// <summary>
	/// Imageを切り替える
	/// </summary>
	public void ChangeImageList(string _key, int _index)
	{
		f_ChangeImageList(_key, _index);
	}

	public void ChangeImageList(string _key, string _name)
	{
		ImageList _list = f_GetComponent<ImageList>(_key);
		if (_list != null)
		{
			_list.Change(_name);
		}
	}

	/// <summary>
	/// GameObjectを切り替える
	/// </summary>
	public void ChangeObjectList(string _key, int _index)
	{
		GameObjectList _list = f_GetComponent<GameObjectList>(_key);
		if (_list != null)
		{
			_list.Change(_index);
		}
	}

	public void ChangeObjectList(string _key, string _name)
	{
		GameObjectList _list = f_GetComponent<GameObjectList>(_key);
		if (_list != null)
		{
			_list.Change(_name);
		}
	}
	#endregion
}
