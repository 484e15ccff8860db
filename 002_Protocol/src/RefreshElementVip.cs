/*
 * Labels one VIP list cell with its level and that level's bonus text.
 */
using UnityEngine;
using Extra.UI;

public class RefreshElementVip : MonoBehaviour
{
	#region inspector

	public WidgetAccessor widgets;

	#endregion


	#region MonoBehaviour

	#endregion

	#region custom method

	public void OnRefreshItem(LayoutElementEco _element)
	{
		// Element indices start at 0 and VIP levels at 1, so index 0 shows VIP 1.
		int index = _element.index + 1;

		VipDB.Vip vip = VipDB.GetVipByVipLevel(index);

		
		// 타이틀 설정
		this.widgets.SetText("Title", string.Format("VIP {0}", vip.vip));
		// 대용량 보너스 설정
		this.widgets.SetText("Detail", VipDB.GetVipBonusTextByVip(vip.vip));
	}

	#endregion

}
