/*
 * Shows the detail popup for one gacha: the gacha's artwork and a scrolling text of its odds and
 * prize lists. OpenGachaDetail stores the gacha ID on the registered popup and pushes it open, and
 * Open then runs SetInfo to rebuild the content. SetInfo asks SceneGacha for the gacha's prefab
 * and blocks input until Callback_GetPrefab places the instance. It also joins the sections from
 * the weight, character and snack builders into one text block. The weight builder turns raw
 * weights into hundredths of a percent, and the two list builders order entries by star rank,
 * highest first, then by ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class PopupGachaDetail : PopupBase
{
	[SerializeField] public SceneGacha sceneGacha;
	[Header("Widgets")]
	[SerializeField] public PopupWindow window;
	[SerializeField] public WidgetAccessor widgets;
	[Header("ListView")]
	[SerializeField] public Extra.UI.ItemScrollView scrollView;

	// ガチャデータ
	private int gachaID = 0;
	private GameObject objectPrefab = null;

	// 開く
	public static void OpenGachaDetail(int _gachaID)
	{
		// The popup is looked up by name; if none is registered under "GachaDetail", nothing
		// opens.
		var popup = GeneralRoot.popup.Find("GachaDetail") as PopupGachaDetail;
		if(popup != null)
		{
			// The ID is stored on the instance before it is pushed, because SetInfo builds all of
			// the content from this field.
			popup.gachaID = _gachaID;
			GeneralRoot.popup.PushOpen("GachaDetail");
		}
	}

	// ローカライズ
	private string TextCaptionTamaneko { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionTamaneko"); } }
	private string TextCaptionOyatsu { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionOyatsu"); } }
	private string TextCaptionWeight { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionWeight"); } }
	private string TextTamanekoWeightFormat { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_TamanekoWeightFormat"); } }
	private string TextOyatsuWeightFormat { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_OyatsuWeightFormat"); } }
	private string TextCaptionBonusTamaneko { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionTamanekoBonus"); } }
	private string TextCaptionBonusOyatsu { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionOyatsuBonus"); } }
	private string TextCaptionBonusWeightFormat { get { return LocalizeDB.f_GetLocalize("gacha", "Detail_CaptionWeightBonus"); } }

	// 開く
	public override void Open()
	{
		base.Open();
		// The content is filled before the window's open is started.
		SetInfo();

		window.Open();
	}

	// 閉じる
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	// ボタン左
	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	// ボタンクリック
	public void OnClick_Tokutei()
	{
		PopupWebView.OpenWebByKey("Tokutei", false, false);
	}

	// 情報更新
	private void SetInfo()
	{
		// 中央のプレハブ生成
		canvasGroup.blocksRaycasts = false;
		// Destroys the previous gacha's instance so that reopening the popup does not stack
		// artwork; input was blocked just above and stays blocked until Callback_GetPrefab
		// re-enables it.
		if(objectPrefab != null)
		{
			GameObject.Destroy(objectPrefab);
			objectPrefab = null;
		}
		sceneGacha.GetGachaPrefab(gachaID, Callback_GetPrefab);

		// スクロールビュー構築
		var gachaInfo = GameData.GetGachaInfo(gachaID);
		// Sections are added in this order: normal weights, bonus weights, normal characters,
		// normal snacks, bonus characters, bonus snacks. Each builder skips itself when its array
		// is null or empty, and when detail is false the text stays empty.
		List<string> listDetail = new List<string>();
		if(gachaInfo.detail == true)
		{
			SetWeightText(gachaInfo.weightDetails, listDetail, false, 0);
			SetWeightText(gachaInfo.weightDetailsBonus, listDetail, true, gachaInfo.max_count);
			SetTamanekoText(gachaInfo.tamanekoDetails, listDetail, false);
			SetOyatsuText(gachaInfo.oyatsuDetails, listDetail, false);
			SetTamanekoText(gachaInfo.tamanekoDetailsBonus, listDetail, true);
			SetOyatsuText(gachaInfo.oyatsuDetailsBonus, listDetail, true);
		}
		var widgetText = widgets.GetComponent<Text>("ScrollView/Panel/ScrollRect/Viewport/Content/Text");
		widgetText.text = string.Join("\n", listDetail.ToArray());
		// The content height is 478 plus the text's preferred height, so the scroll range grows
		// with the text while the width is kept.
		var widgetContent = widgets.GetGameObject("ScrollView/Panel/ScrollRect/Viewport/Content");
		((RectTransform)widgetContent.transform).sizeDelta = new Vector2(((RectTransform)widgetContent.transform).sizeDelta.x, 478f + widgetText.preferredHeight);
		var scrollRect = widgets.GetComponent<ScrollRect>("ScrollView/Panel/ScrollRect");
		// A normalized position of 1 scrolls the view to the top.
		scrollRect.verticalNormalizedPosition = 1f;
	}

	// プレファブ取得コールバック
	private void Callback_GetPrefab(int _gachaID, GameObject _prefab)
	{
		// The "(Clone)" suffix is stripped, and the instance takes the parent's layer, unit scale
		// and a zero anchored position before it is shown; input is then re-enabled.
		objectPrefab = GameObject.Instantiate<GameObject>(_prefab);
		var parent = widgets.GetGameObject("ScrollView/Panel/ScrollRect/Viewport/Content/ImageParent");
		objectPrefab.name = objectPrefab.name.Replace("(Clone)", string.Empty);
		objectPrefab.layer = parent.layer;
		objectPrefab.transform.SetParent(parent.transform);
		objectPrefab.transform.localScale = Vector3.one;
		((RectTransform)objectPrefab.transform).anchoredPosition = Vector2.zero;
		objectPrefab.SetActive(true);
		canvasGroup.blocksRaycasts = true;
	}

	// 詳細文字列の登録
	private class SortData
	{
		/// <summary>
		/// Holds the sort key (grade or rarity), the ID used as a tie-breaker, and the already
		/// formatted display line.
		/// </summary>
		public int sort;
		public int id;
		public string text;
	}

	// 詳細文字列の登録（重み）
	private void SetWeightText(GameData.GachaDetailWeight[] _weights, List<string> _listDetail, bool _bonus, int _maxCount)
	{
		// データの存在チェック
		if(_weights == null || _weights.Any() == false)
		{
			return;
		}

		// 概算重み値を算出して今の重み値に合わせる
		long sumOrg = _weights.Select(_w => _w.weight).Sum();
		// Each positive weight becomes its share of 10000, rounded; non-positive weights are
		// dropped. A result of 0 is raised to 1 so a tiny weight still shows as 0.01%. For
		// example, weights 1, 2 and 97 (sum 100) give 100, 200 and 9700.
		List<GameData.GachaDetailWeight> rounds = new List<GameData.GachaDetailWeight>();
		for(int i = 0; i < _weights.Length; ++i)
		{
			var w = _weights[i];
			if(w.weight <= 0)
			{
				continue;
			}
			var round = (long)Mathf.Round(w.weight * 100 * 100 / (float)sumOrg);
			if(round == 0)
			{
				round = 1;
			}
			rounds.Add(new GameData.GachaDetailWeight {
					type	= w.type,
					rare	= w.rare,
					weight	= round
				});
		}

		// 合計値に誤差が出ないように微調整
		long sumRound = rounds.Select(_w => _w.weight).Sum();
		// Rounding can leave the total off 10000. For example, weights 1, 1, 1 give 3333 each, for
		// a total of 9999 and a diff of 1.
		int diff = (int)(10000 - sumRound);
		if(diff != 0)
		{
			// 微調整
			int sign = diff > 0 ? 1 : -1;
			diff = Mathf.Abs(diff);
			// The diff is spread over the entries at or above the truncated average, which after
			// the descending sort are the first counts entries. Each gets diff / counts, and the
			// first diff % counts get one more. For 3333 ×3: counts is 3, needValue is 0 and rest
			// is 1, giving 3334, 3333, 3333.
			long average = (long)rounds.Select(_w => _w.weight).Average();
			int counts = rounds.Where(_w => _w.weight >= average).Count();
			int needValue = diff / counts;
			int rest = diff % counts;
			rounds.Sort((_w1, _w2) => (int)(_w2.weight - _w1.weight));
			for(int i = 0; i < counts; ++i)
			{
				var w = rounds[i];
				w.weight += needValue * sign;
				if(i < rest)
				{
					w.weight += sign;
				}
			}
		}

		// ソート
		rounds.Sort((_w1, _w2) => _w1.type != _w2.type ? _w1.type - _w2.type : _w2.rare - _w1.rare);

		// テキスト登録
		if(_bonus == false)
		{
			_listDetail.Add(TextCaptionWeight);
		}
		else
		{
			// The bonus caption is formatted with the gacha's max_count.
			_listDetail.Add(string.Format(TextCaptionBonusWeightFormat, _maxCount));
		}
		// Rows are ordered by type ascending, then by higher rare first. Type 1 uses the character
		// format and any other type the snack format; weight / 100 and weight % 100 give the whole
		// and fractional percent, for example 3334 → 33 and 34.
		for(int i = 0; i < rounds.Count; ++i)
		{
			var w = rounds[i];
			_listDetail.Add(string.Format(w.type == 1 ? TextTamanekoWeightFormat : TextOyatsuWeightFormat, w.rare, w.weight / 100, w.weight % 100));
		}
		// A blank line separates this section from the next.
		_listDetail.Add(string.Empty);
	}

	// 詳細文字列の登録（たまねこ）
	private void SetTamanekoText(GameData.GachaDetailTamaneko[] _tamanekos, List<string> _listDetail, bool _bonus)
	{
		// データの存在チェック
		if(_tamanekos == null || _tamanekos.Any() == false)
		{
			return;
		}

		// Each character is looked up in CharacterDB for its grade, ID and localized name, then
		// sorted with the highest grade first and ties broken by ascending ID.
		List<SortData> list = new List<SortData>();
		for(int i = 0; i < _tamanekos.Length; ++i)
		{
			var chara = CharacterDB.f_GetCharacterById(_tamanekos[i].character_id);
			var localize = CharacterDB.f_GetLocalizeById(_tamanekos[i].character_id);
			list.Add(new SortData {
					sort	= chara.grade,
					id		= chara.id,
					text	= string.Format("★{0} {1}", chara.grade, localize.name)
				});
		}

		list.Sort((_s1, _s2) => _s1.sort != _s2.sort ? _s2.sort - _s1.sort : _s1.id - _s2.id);

		if(_bonus == false)
		{
			_listDetail.Add(TextCaptionTamaneko);
		}
		else
		{
			_listDetail.Add(TextCaptionBonusTamaneko);
		}
		for(int i = 0; i < list.Count; ++i)
		{
			_listDetail.Add(list[i].text);
		}
		_listDetail.Add(string.Empty);
	}

	// 詳細文字列の登録（おやつ）
	private void SetOyatsuText(GameData.GachaDetailOyatsu[] _oyatsus, List<string> _listDetail, bool _bonus)
	{
		// データの存在チェック
		if(_oyatsus == null || _oyatsus.Any() == false)
		{
			return;
		}

		// Works like the character list, but keys on the item's rare and item_id from ItemDB.
		List<SortData> list = new List<SortData>();
		for(int i = 0; i < _oyatsus.Length; ++i)
		{
			var item = ItemDB.f_GetItemById(_oyatsus[i].oyatsu_id);
			var localize = ItemDB.f_GetLocalizeById(_oyatsus[i].oyatsu_id);
			list.Add(new SortData {
					sort	= item.rare,
					id		= item.item_id,
					text	=  string.Format("★{0} {1}", item.rare, localize.name)
				});
		}

		list.Sort((_s1, _s2) => _s1.sort != _s2.sort ? _s2.sort - _s1.sort : _s1.id - _s2.id);

		if(_bonus == false)
		{
			_listDetail.Add(TextCaptionOyatsu);
		}
		else
		{
			_listDetail.Add(TextCaptionBonusOyatsu);
		}
		for(int i = 0; i < list.Count; ++i)
		{
			_listDetail.Add(list[i].text);
		}
		_listDetail.Add(string.Empty);
	}
}
