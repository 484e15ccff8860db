/*
 * Fills one row of a scrolling friend list. OnRefreshItem takes the row index, fetches that
 * profile from the dialog and passes it to SetWidgets. SetWidgets writes the thumbnail, name,
 * level, rank icon and a relative last-login text into named child widgets of the row. The
 * last-login text is measured against PlayerData.f_ServerUnixTime, not the device clock.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RefreshElementFriendProfile : MonoBehaviour
{
	public DialogFriendProfile dialogProfile;

	[Header("Widget")]
	public WidgetAccessor widgets;

	//=========================================================================
	DialogFriendProfile.ElementProfile profile;
	string openID;

	//=========================================================================
	string TextLastLoginFormatDays { get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatDays"); } }
	string TextLastLoginFormatHours { get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatHours"); } }
	string TextLastLoginFormatMinutes { get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatMinutes"); } }
	string TextLastLoginFormatLongAgo { get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeLongAgo"); } }

	//=========================================================================
	void Awake()
	{
		// Falls back to a WidgetAccessor on this object when none was set, so SetWidgets has
		// widgets to write to.
		if (widgets == null) {
			widgets = transform.GetComponent<WidgetAccessor>();
		}
	}

	//=========================================================================
	public void OnRefreshItem(LayoutElementEco _element)
	{
		// Rows are recycled, so the index, not the row object, picks which profile is shown.
		profile = dialogProfile.GetElementProfile(_element.index);
		SetWidgets(profile.profile_id, profile.name, profile.level, profile.lastTime);
	}

	void SetWidgets(int _id, string _name, int _level, long _lastTime, long _requestTime = -1)
	{
		widgets.SetTamanekoThumb("UITamaNekoThumb", _id);
		widgets.SetText("Name", _name);
		widgets.SetText("Level/Text", string.Format("Lv.{0}", _level));
		widgets.ChangeImageList("Rank/Icon", PlayerDB.f_GetRankByLevel(_level));

		// ログイン時間
		System.DateTime lastTime = PlayerData.f_ConvertDateTime(_lastTime);
		System.DateTime nowTime = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
		System.TimeSpan diff = nowTime - lastTime;

		string timeText = string.Empty;

		// Thresholds are strict, so 400 days shows the long-ago text, 3.5 days shows 3, exactly
		// one day falls through and shows 24 hours, and 20 seconds gives (int)0.33 = 0, which is
		// raised to 1 minute. A last time later than the server time also ends up showing 1
		// minute.
		if (diff.TotalDays > 365.0f) {
			timeText = TextLastLoginFormatLongAgo;
		} else if (diff.TotalDays > 1.0f) {
			timeText = string.Format(TextLastLoginFormatDays, (int)diff.TotalDays);
		} else if (diff.TotalHours > 1.0f) {
			timeText = string.Format(TextLastLoginFormatHours, (int)diff.TotalHours);
		} else {
			timeText = string.Format(TextLastLoginFormatMinutes, Mathf.Max((int)diff.TotalMinutes, 1));
		}

		widgets.SetText("LastLogin/Value", timeText);

		// リクエスト時間
		if (_requestTime > 0) {
			System.DateTime requestTime = PlayerData.f_ConvertDateTime(_requestTime);
			// In a custom .NET format, "/" becomes the current culture's date separator.
			widgets.SetText("RequestTime/Value", requestTime.ToString("yyyy/MM/dd"));
		}
	}
}
