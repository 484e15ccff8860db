/*
 * Popup that lists the jewel products and shows VIP progress. InitPaymentList shows the loading
 * overlay, refreshes the VIP gauge and requests the product dictionary. CallbackProductInfo keeps
 * the products on sale, sorts them and asks Tapjoy to prepare the offer wall.
 * CallbackTapjoyOfferWall records whether the wall is available, then rebuilds the rows from
 * prefabs, sizes the scroll content and opens the window. The static helpers reach the live
 * instance through the popup manager under the name "PaymentList".
 */
using System;
using UnityEngine;
using Extra.UI;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupPaymentList : PopupBase
{
	[Header("Widgets")]
	public PopupWindow					window;
	public WidgetAccessor				widgets;

	[Header("ListView")]
	public ItemScrollView				scrollView;
	public GameObject					objectContent;
	public VerticalLayoutGroup			layoutVertical;

	[Header("Prefab")]
	public GameObject					prefabPayment;
	public GameObject					prefabMonthly;
	public GameObject					prefabTapjoy;

	/// <summary>
	/// Result of the last InitOfferWall call. When true, a Tapjoy row is appended after the
	/// products.
	/// </summary>
	private bool						alreadyOfferWall = false;

	/// <summary>
	/// Set by OpenPaymentList before the popup opens, and applied to the right button in
	/// InitPaymentList.
	/// </summary>
	private bool						interactableMenu = true;

	private List<PaymentManager.ProductInfo>	listProduct = new List<PaymentManager.ProductInfo>();
	/// <summary>
	/// Every row object instantiated by InstantiatePrefab. ClearListView destroys them all before
	/// each rebuild.
	/// </summary>
	private List<GameObject>			listObject = new List<GameObject>();

	/// <summary>
	/// The flag is set before PushOpen so that the InitPaymentList run by Open sees the new value.
	/// </summary>
	static public void OpenPaymentList(bool _menu = true)
	{
		PopupPaymentList popup = (PopupPaymentList)GeneralRoot.popup.Find("PaymentList");
		if(popup != null)
		{
			popup.interactableMenu = _menu;
			
			GeneralRoot.popup.PushOpen("PaymentList");
		}
	}

	static public void ListUpdate()
	{
		PopupPaymentList popup = (PopupPaymentList)GeneralRoot.popup.Find("PaymentList");
		if(popup != null)
		{
			popup.InitPaymentList();
		}
	}

	static public void VipUpdate()
	{
		PopupPaymentList popup = (PopupPaymentList)GeneralRoot.popup.Find("PaymentList");
		if(popup != null)
		{
			popup.SetVipInfo();
		}
	}

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(false, false, true, false);
		GeneralRoot.hud.InteractablePoints(false, false, false, false);

		GeneralRoot.hud.UpsideButtons(false);
		
		InitPaymentList();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}

	public void OnClickVip()
	{
		GeneralRoot.popup.PushOpen("VipList");
	}

	public void OnClickTokutei()
	{
		PopupWebView.OpenWebByKey("Tokutei", false, false);
	}

	public void OnClickShikin()
	{
		PopupWebView.OpenWebByKey("Shikin", false, false);
	}

	public void OnClickTicket()
	{
		PopupWebView.OpenWebByKey("MonthlyTicket", false, false);
	}

	/// <summary>
	/// The payment backdrop stays up while the offer wall opens and is taken down in the callback
	/// passed to TapJoyManager.
	/// </summary>
	public void OnClickTapjoy()
	{
		Debug.Log("OnClick Tapjoy()");
		GeneralRoot.payment.SetPaymentBackdrop(true);

		TapJoyManager.OpenOfferWall(
			()=>{
				GeneralRoot.payment.SetPaymentBackdrop(false);
				Debug.Log("callback open offer wall");
			}
		);
	}

	/// <summary>
	/// Rebuilds listProduct from scratch, keeping only entries with isSale set.
	/// </summary>
	private void CallbackProductInfo(Dictionary<string, PaymentManager.ProductInfo> _dicProduct)
	{
		listProduct.Clear();
		
		foreach(string _productID in _dicProduct.Keys)
		{
			PaymentManager.ProductInfo info = _dicProduct[_productID];
			if(info.isSale)
			{
				listProduct.Add(info);
			}
		}

		listProduct.Sort((PaymentManager.ProductInfo _p1, PaymentManager.ProductInfo _p2)=>
		                 {
			// Orders by sort_no, then by price. Example: sort_no 1 at 120 comes before sort_no 1
			// at 480, which comes before sort_no 2 at 100.
			return _p1.serverProduct.sort_no != _p2.serverProduct.sort_no ? _p1.serverProduct.sort_no-_p2.serverProduct.sort_no : _p1.price-_p2.price;
		});

		TapJoyManager.InitOfferWall(CallbackTapjoyOfferWall);
	}

	private void CallbackTapjoyOfferWall(bool _result)
	{
		Debug.Log("CallbackTapjoyOfferWall("+_result+")");
		alreadyOfferWall = _result;

		SetPaymentList(_refresh:true);
	}
	
	public string GetPaymentProductID(int _index)
	{
		if(_index < listProduct.Count)
		{
			return listProduct[_index].id;
		}
		
		return string.Empty;
	}

	private void InitPaymentList()
	{
		GeneralRoot.hud.UpsideButtons(false);

		GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);
		
		SetVipInfo();
		
		GameData.GetPaymentProductList(CallbackProductInfo);

		// Applied right away, before the asynchronous product list has arrived.
		rightButton.interactable = interactableMenu;
		SetButtons();
	}

	/// <summary>
	/// When a next VIP level exists, the gauge shows current points against that level's threshold,
	/// for example 1,500 / 2,000 = 0.75 fill. At the top level it shows the current level's points,
	/// fills completely and shows the MaxVip marker.
	/// </summary>
	private void SetVipInfo()
	{
		VipDB.Vip nowVip = VipDB.GetVipByVipLevel(PlayerData.player.vip);
		VipDB.Vip nextVip = VipDB.GetVipByVipLevel(PlayerData.player.vip+1);
		
		float fillAmount = 0f;
		if(nextVip != null)
		{
			widgets.SetImageValue("Vip/Gauge/Values/NowValue", PlayerData.player.vip_amount);
			widgets.SetImageValue("Vip/Gauge/Values/MaxValue", nextVip.point);
			
			fillAmount = PlayerData.player.vip_amount / (float)nextVip.point;
		}
		else
		{
			widgets.SetImageValue("Vip/Gauge/Values/NowValue", PlayerData.player.vip_amount);
			widgets.SetImageValue("Vip/Gauge/Values/MaxValue", nowVip.point);
			
			fillAmount = 1f;
		}
		
		widgets.SetActive("Vip/MaxVip", (nextVip == null));
		widgets.SetImageValue("Vip/Lv/Value", nowVip.vip);
		widgets.SetSlider("Vip/Gauge", fillAmount);
	}

	private void SetPaymentList(bool _refresh)
	{
		if(_refresh)
		{
			ClearListView();
			CreateListView();
		}
		
		window.Open();

		GeneralRoot.foreground.f_NowLoading(false, 0f, 0f);
		GeneralRoot.hud.UpsideButtons(true);
	}
	
	private void CreateListView()
	{
		// Content height = top padding + bottom padding + each row's height + spacing × (row count
		// − 1). Example: padding 10 + 10, three rows of 120 and spacing 8 give 20 + 360 + 16 =
		// 396.
		float height = layoutVertical.padding.top + layoutVertical.padding.bottom;

		for(int i = 0; i < listProduct.Count; ++i)
		{
			PaymentManager.ProductInfo info = listProduct[i];
			GameObject info_object = null;

			// A monthly product uses the monthly row only while remain_days is at or below
			// purchasable_remain_days. Otherwise it gets the ordinary payment row.
			if(info.serverProduct.enumProductType == GameData.PaymentProductType.Monthly &&
			   info.serverProduct.remain_days <= info.serverProduct.purchasable_remain_days)
			{
				info_object = InstantiatePrefab(prefabMonthly, info.id);
			}
			else
			{
				info_object = InstantiatePrefab(prefabPayment, info.id);
			}
			
			RefreshElementPayment element = info_object.GetComponent<RefreshElementPayment>();
			element.OnRefreshItem(info.id);

			height += info_object.transform.GetComponent<RectTransform>().sizeDelta.y;
		}

		int using_spacing = listProduct.Count - 1;
		// The Tapjoy row adds its own height plus one more gap between rows.
		if(alreadyOfferWall)
		{
			GameObject tapjoy_object = InstantiatePrefab(prefabTapjoy, "Tapjoy");
			height += tapjoy_object.transform.GetComponent<RectTransform>().sizeDelta.y;
			using_spacing++;
		}

		objectContent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(
			objectContent.transform.GetComponent<RectTransform>().sizeDelta.x,
			height + layoutVertical.spacing * using_spacing);
	}
	
	private void ClearListView()
	{
		for(int i = 0; i < listObject.Count; ++i)
		{
			UnityEngine.Object.Destroy( listObject[i] );
		}
		
		listObject.Clear();
	}
	
	/// <summary>
	/// Creates a row under objectContent. "(Clone)" in the name is replaced with "." plus the
	/// product id, and the row takes the content's layer, unit scale and a zero anchored position
	/// before it is activated. Each row is tracked in listObject so it can be cleared later.
	/// </summary>
	private GameObject InstantiatePrefab(GameObject _prefab, string _productID)
	{
		GameObject go = UnityEngine.Object.Instantiate(_prefab) as GameObject;
		go.name = go.name.Replace("(Clone)", "." + _productID);
		go.layer = objectContent.layer;
		go.transform.SetParent(objectContent.transform);
		go.transform.localScale = Vector3.one;
		go.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		go.SetActive(true);
		listObject.Add(go);

		return go;
	}
}
