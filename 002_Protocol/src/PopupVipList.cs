/*
 * A paged VIP list popup. On open it rebinds the HUD, calls the HUD's UpsidePoints, opens the
 * window, fills the gauge with the player's progress toward the next VIP level, and jumps the
 * paging view to the player's own level. Arrow clicks and page changes hide both page arrows, then
 * after a short delay show only those that still lead to another page.
 */
using UnityEngine;
using System.Collections;
using Extra.UI;

public class PopupVipList : PopupBase
{
	#region inspector

	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;
	public UIPaginateButton paginate;

	[Header("ListView")]
	public PagingView pagingView;

	#endregion

	#region field

	/// <summary>
	/// Handle of the pending delayed arrow reveal, kept so that a newer page change can cancel it.
	/// </summary>
	private Coroutine _delayCoroutine = null;
	/// <summary>
	/// Elements are created on the first open only; later opens reuse them.
	/// </summary>
	private bool first = true;

	#endregion

	#region override

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints();
		this.window.Open();
	
		this.InitVip();
	}

	public override void Opened()
	{
		this.paginate.blocksRaycasts = true;
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		this.window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}
	
	public override void CenterButtonListener()
	{
		// The page index is the VIP level minus one, so at VIP 3 the press does nothing while page
		// 2 is shown.
		if((PlayerData.player.vip - 1) == pagingView.pageIndex)
			return;

		this.SetMyVip();
	}

	public override void RightButtonListener()
	{
	}

	#endregion

	#region Unity

	public void OnChange_Page()
	{
		this.ChangePageArrowHide();
	}

	public void OnClick_ArrowLeft()
	{
		if(pagingView.pageIndex > 0)
		{
			pagingView.MovePage(pagingView.pageIndex - 1);
			this.ChangePageArrowHide();
		}
	}

	public void OnClick_ArrowRight()
	{
		if((pagingView.pageIndex + 1) < pagingView.pageCount)
		{
			pagingView.MovePage(pagingView.pageIndex + 1);
			this.ChangePageArrowHide();
		}
	}

	private void ChangePageArrowHide()
	{
		if(null != _delayCoroutine)
			base.StopCoroutine(_delayCoroutine);

		// Hiding both arrows first lets SetArrow, which only acts on inactive arrows, replay their
		// tween when it shows them.
		this.paginate.prevButton.gameObject.SetActive(false);
		this.paginate.nextButton.gameObject.SetActive(false);
		
		_delayCoroutine = base.StartCoroutine( DelayCallback(0.2f, () =>{
			this.SetArrow();
			AudioManager.f_PlaySE("PopupOpen");

			_delayCoroutine = null;
		}));
	}

	#endregion

	#region custom method

	private void InitVip()
	{
		Debug.Log("Init Vip");

		VipDB.Vip[] list = VipDB.GetAllVip();

		if(first)
		{
			this.pagingView.CreateElements(list.Length);

			first = false;
		}

		float gaugePercent = 0f;
		VipDB.Vip vip = VipDB.GetVipByVipLevel(PlayerData.player.vip);
		VipDB.Vip nextVip = VipDB.GetVipByVipLevel((PlayerData.player.vip + 1));

		// 다음 vip가 존재하는 경우
		if(null != nextVip)
		{
			this.widgets.SetImageValue("Vip/Gauge/Values/NowValue", PlayerData.player.vip_amount);
			this.widgets.SetImageValue("Vip/Gauge/Values/MaxValue", nextVip.point);

			// Fraction of the next level's points already earned: for example, 150 of 600 gives
			// 0.25.
			gaugePercent = (float) PlayerData.player.vip_amount / (float) nextVip.point;
		}
		// 없으면 VIP의 끝
		else
		{
			this.widgets.SetImageValue("Vip/Gauge/Values/NowValue", PlayerData.player.vip_amount);
			this.widgets.SetImageValue("Vip/Gauge/Values/MaxValue", vip.point);
			// At the top level the gauge is full and the maximum shows the current level's points.
			gaugePercent = 1f;
		}

		this.widgets.SetActive("Vip/MaxVip", nextVip == null);
		this.widgets.SetImageValue("Vip/Lv/Value", vip.vip);
		this.widgets.SetSlider("Vip/Gauge", gaugePercent);

		this.SetMyVip(true);
		this.SetArrow();
	}

	private void SetArrow()
	{
		// Only arrows that are currently hidden are considered, and this method never hides one.
		if(true != this.paginate.prevButton.gameObject.activeSelf)
		{
			// 왼쪽버튼이 없이, 좌측에 1개 이상이 존재할 때
			if(0 < pagingView.pageIndex)
			{
				this.paginate.prevButton.gameObject.SetActive(true);
				this.paginate.prevButton.GetComponent<Tweener>().Play();
			}
		}

		if(true != this.paginate.nextButton.gameObject.activeSelf)
		{
			// 오른쪽버튼이 없이, 우측에 1개 이상이 존재할 때
			if(pagingView.pageIndex + 1 < pagingView.pageCount)
			{
				this.paginate.nextButton.gameObject.SetActive(true);
				this.paginate.nextButton.GetComponent<Tweener>().Play();
			}
		}

		// The page label is 1-based, so page index 0 of 5 reads 1/5.
		this.widgets.SetText("SubInfo/PageNo/Text", string.Format("{0}/{1}", pagingView.pageIndex + 1, pagingView.pageCount));
	}

	private void SetMyVip(bool _warp = false)
	{
		// VIP 0 and VIP 1 both map to page 0; VIP 4 maps to page 3.
		int idx = PlayerData.player.vip > 1 ? PlayerData.player.vip - 1 : 0;

		if(_warp)
		{
			pagingView.WarpPage(idx);
		}
		else
		{
			pagingView.MovePage(idx);
		}
	}

	private IEnumerator DelayCallback(float _delay, System.Action _callback)
	{
		yield return new WaitForSeconds(_delay);

		_callback();
	}


	#endregion
}
