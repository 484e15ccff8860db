/*
 * Fills one gacha row of a scrolling list. OnRefreshItem looks up the gacha for the row's index,
 * records its ID and play count, and requests its prefab from SceneGacha while blocking input
 * until the callback. It then sets up the buttons by price type: coin and jewel compare the
 * player's balance to the price, ticket rows show tickets held and cap the multi-play count, and
 * tutorial rows use fixed prices. A missing gacha shows a placeholder with disabled buttons. The
 * play buttons pass the stored ID and count to SceneGacha.
 */
using UnityEngine;
using Extra.UI;

public class RefreshElementGacha : MonoBehaviour
{
	[SerializeField] public SceneGacha sceneGacha;
	[SerializeField] public WidgetAccessor widgets;
	[SerializeField] public CanvasGroup canvasGroup;

	// ガチャデータ
	private int gachaID = 0;
	/// <summary>
	/// This is the count used by the multi-play button; for ticket gachas it is capped by the
	/// tickets held.
	/// </summary>
	private int maxCount = 0;
	private GameObject objectPrefab = null;

	// ローカライズ
	private string TextPlayOne { get { return LocalizeDB.f_GetLocalize("gacha", "Play_One"); } }
	private string TextPlayMultiFormat { get { return LocalizeDB.f_GetLocalize("gacha", "Play_MultiFormat"); } }
	private string TextPlayEmptyTitle { get { return LocalizeDB.f_GetLocalize("gacha", "Play_EmptyTitle"); } }

	// リスト表示
	public void OnRefreshItem(LayoutElementEco _element)
	{
		var gachaInfo = sceneGacha.GetGachaInfoByIndex(_element.index);
		if(gachaInfo == null)
		{
			SetEmptyInfo();
			return;
		}
		gachaID = gachaInfo.gacha_id;
		maxCount = gachaInfo.max_count;

		// 中央のプレハブ生成
		canvasGroup.blocksRaycasts = false;
		// Removes the previous gacha's artwork before the new request so the row never shows two
		// instances.
		if(objectPrefab != null)
		{
			GameObject.Destroy(objectPrefab);
			objectPrefab = null;
		}
		sceneGacha.GetGachaPrefab(gachaID, Callback_GetPrefab);

		// 文字列セット
		widgets.SetText("Title", gachaInfo.description);

		// ボタンセット
		if(gachaInfo.enumPriceType == GameData.GachaPriceType.Coin || gachaInfo.enumPriceType == GameData.GachaPriceType.Jewel)
		{
			// For coin and jewel gachas, the image button stays clickable.
			widgets.SetButtonIgnore("ImageParent", false);
			// A gacha with max_count 1 gets one centered button; otherwise, single and multi
			// buttons are shown side by side.
			if(gachaInfo.max_count == 1)
			{
				widgets.ChangeObjectList("Buttons", "One");
				var enable = gachaInfo.enumPriceType == GameData.GachaPriceType.Coin ? (PlayerData.player.coin >= gachaInfo.price) : (PlayerData.player.jewel >= gachaInfo.price);
				SetGachaButton("Buttons/One/Center", TextPlayOne, gachaInfo.price_type, gachaInfo.price, 0, gachaInfo.message_one, enable);
			}
			else
			{
				widgets.ChangeObjectList("Buttons", "Two");
				var enable = gachaInfo.enumPriceType == GameData.GachaPriceType.Coin ? (PlayerData.player.coin >= gachaInfo.price) : (PlayerData.player.jewel >= gachaInfo.price);
				SetGachaButton("Buttons/Two/Left", TextPlayOne, gachaInfo.price_type, gachaInfo.price, 0, gachaInfo.message_one, enable);
				// The multi-play button needs price × max_count, so a price of 300 with max_count
				// 10 requires 3000.
				enable = gachaInfo.enumPriceType == GameData.GachaPriceType.Coin ? (PlayerData.player.coin >= (gachaInfo.price * gachaInfo.max_count)) : (PlayerData.player.jewel >= (gachaInfo.price * gachaInfo.max_count));
				SetGachaButton("Buttons/Two/Right", string.Format(TextPlayMultiFormat, gachaInfo.max_count), gachaInfo.price_type, gachaInfo.price * gachaInfo.max_count, 0, gachaInfo.message_max, enable);
			}
		}
		else if(gachaInfo.enumPriceType == GameData.GachaPriceType.Ticket)
		{
			widgets.ChangeObjectList("Buttons", "Ticket");
			var count = PlayerData.f_GetItemCount(gachaInfo.ticket_id);
			widgets.ChangeObjectList("Buttons/Ticket/Select", count > 0 ? "Info" : "NoTicket");
			// Without tickets, the image button is ignored and the Select area shows its NoTicket
			// state.
			widgets.SetButtonIgnore("ImageParent", count <= 0);
			if(count > 0)
			{
				widgets.SetItemThumb("Buttons/Ticket/Select/Info/UIItemThumb", gachaInfo.ticket_id);
				var itemLocalize = ItemDB.f_GetLocalizeById(gachaInfo.ticket_id);
				widgets.SetText("Buttons/Ticket/Select/Info/Name", itemLocalize.name);
				widgets.SetText("Buttons/Ticket/Select/Info/Count/Text", string.Format("×{0}", count));
			}
			SetGachaButton("Buttons/Ticket/Left", TextPlayOne, gachaInfo.price_type, gachaInfo.price, gachaInfo.ticket_id, gachaInfo.message_one, count > 0);
			// With several tickets, the multi count is capped by how many are held. For example, 3
			// tickets and max_count 10 give 3, an enabled button. With 1 or 0 tickets it stays at
			// max_count, so count >= maxCount fails and the button is disabled.
			maxCount = count > 1 ? System.Math.Min(count, gachaInfo.max_count) : gachaInfo.max_count;
			SetGachaButton("Buttons/Ticket/Right", string.Format(TextPlayMultiFormat, maxCount), gachaInfo.price_type, gachaInfo.price * maxCount, gachaInfo.ticket_id, gachaInfo.message_max, count >= maxCount);
		}
		else if(gachaInfo.enumPriceType == GameData.GachaPriceType.Tutorial)
		{
			widgets.ChangeObjectList("Buttons", "Two");
			// Single play is enabled only until the GetTamaneko tutorial scenario has been played.
			// Prices are fixed at 1 and 10 with price type 3, and the multi button is always
			// disabled.
			var enable = !GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.GetTamaneko);
			SetGachaButton("Buttons/Two/Left", TextPlayOne, 3, 1, gachaInfo.ticket_id, string.Empty, enable);
			SetGachaButton("Buttons/Two/Right", string.Format(TextPlayMultiFormat, gachaInfo.max_count), 3, 10, gachaInfo.ticket_id, string.Empty, false);
		}
	}

	// ボタンクリック
	public void OnClick_Detail()
	{
		sceneGacha.OpenGachaDetail(gachaID);
	}

	// ボタンクリック
	public void OnClick_PlayOne()
	{
		sceneGacha.PlayGacha(gachaID, 1);
	}

	// ボタンクリック
	public void OnClick_PlayMax()
	{
		sceneGacha.PlayGacha(gachaID, maxCount);
	}

	// ガチャボタンのセット
	private void SetGachaButton(string _key, string _playMessage, int _priceType, int _price, int _ticketID, string _bonusMessage, bool _enable)
	{
		// Price type 3 shows an item thumbnail for _ticketID, and any other type selects the icon
		// image by its index; the bonus message line is shown only when non-empty.
		widgets.SetText(_key + "/Gacha/Image/Text", _playMessage);
		widgets.SetText(_key + "/Gacha/Image/Price", string.Format("×{0}", _price));
		widgets.SetActive(_key + "/Gacha/Image/Price/Icon", _priceType != 3);
		widgets.SetActive(_key + "/Gacha/Image/Price/UIItemThumb", _priceType == 3);
		if(_priceType != 3)
		{
			widgets.ChangeImageList(_key + "/Gacha/Image/Price/Icon", _priceType);
		}
		else
		{
			widgets.SetItemThumb(_key + "/Gacha/Image/Price/UIItemThumb", _ticketID);
		}
		widgets.SetActive(_key + "/Message", !string.IsNullOrEmpty(_bonusMessage));
		widgets.SetText(_key + "/Message/Text", _bonusMessage);
		widgets.SetButton(_key + "/Gacha", _enable);
	}

	// プレファブ取得コールバック
	private void Callback_GetPrefab(int _gachaID, GameObject _prefab)
	{
		// A callback for an ID that no longer matches this row's gachaID is ignored, so a late
		// load for an earlier gacha does not land here.
		if(gachaID != _gachaID)
		{
			return;
		}

		// The load-error marker shows when the prefab is null, and input is re-enabled in both
		// outcomes.
		widgets.SetActive("ImageParent/LoadError", _prefab == null);

		// プレハブが失敗したばあい
		if(_prefab == null)
		{
			canvasGroup.blocksRaycasts = true;
			return;
		}

		// プレハブが取得できた場合
		objectPrefab = GameObject.Instantiate<GameObject>(_prefab);
		objectPrefab.name = objectPrefab.name.Replace("(Clone)", string.Empty);
		var parent = widgets.GetGameObject("ImageParent");
		objectPrefab.layer = parent.layer;
		objectPrefab.transform.SetParent(parent.transform);
		objectPrefab.transform.localScale = Vector3.one;
		objectPrefab.transform.localPosition = Vector3.zero;
		((RectTransform)objectPrefab.transform).anchoredPosition = Vector2.zero;
		objectPrefab.SetActive(true);
		canvasGroup.blocksRaycasts = true;
	}

	// 空の場合の設定
	private void SetEmptyInfo()
	{
		// ガチャデータ
		gachaID = -1;
		// With gachaID set to -1, a pending prefab callback for an earlier gacha fails the ID
		// check and is dropped.
		maxCount = 0;

		// 中央のプレハブ生成
		canvasGroup.blocksRaycasts = false;
		if(objectPrefab != null)
		{
			GameObject.Destroy(objectPrefab);
			objectPrefab = null;
		}
		widgets.SetActive("ImageParent/LoadError", true);

		// 文字列セット
		widgets.SetText("Title", TextPlayEmptyTitle);

		// ボタンセット
		widgets.ChangeObjectList("Buttons", "Ticket");
		// The placeholder shows SceneGacha's active ticket and how many are held, but both buttons
		// stay disabled at fixed prices of 1 and 10.
		var ticketID = sceneGacha.GetActiveTicketID();
		var count = PlayerData.f_GetItemCount(ticketID);
		widgets.ChangeObjectList("Buttons/Ticket/Select", count > 0 ? "Info" : "NoTicket");
		if(count > 0)
		{
			widgets.SetItemThumb("Buttons/Ticket/Select/Info/UIItemThumb", ticketID);
			var itemLocalize = ItemDB.f_GetLocalizeById(ticketID);
			widgets.SetText("Buttons/Ticket/Select/Info/Name", itemLocalize.name);
			widgets.SetText("Buttons/Ticket/Select/Info/Count/Text", string.Format("×{0}", count));
		}
		SetGachaButton("Buttons/Ticket/Left", TextPlayOne, 3, 1, ticketID, string.Empty, false);
		SetGachaButton("Buttons/Ticket/Right", string.Format(TextPlayMultiFormat, 10), 3, 10, ticketID, string.Empty, false);

		canvasGroup.blocksRaycasts = true;
	}
}
