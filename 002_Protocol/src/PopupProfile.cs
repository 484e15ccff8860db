/*
 * Shows the signed-in player's own profile in a popup and keeps the shown profile character in
 * step with the server before leaving it. OpenMyProfile sets the popup to Mine and caches the
 * player's current profile_id, then pushes the popup. Open fills the widgets through InitProfile
 * and SetMyProfile, then registers the profile-character reply handler, which Closed releases.
 * Most navigation actions go through CheckRequestProfile: when PlayerData.player.profile_id no
 * longer matches the cached id, it stores the action, shows the backdrop and sends
 * SendProfileCharacter. The reply handler then hides the backdrop, updates the cache and runs the
 * stored action once.
 */
using UnityEngine;

public class PopupProfile : PopupBase
{
	private enum ProfileType
	{
		Mine,
		Friend,
		Ranking,
	}

	[Header("Widgets")]
	public PopupWindow window;

	public WidgetAccessor widgets;

	/// <summary>
	/// Only OpenMyProfile sets this, and InitProfile fills the widgets only for Mine.
	/// </summary>
	private ProfileType type = ProfileType.Mine;

	private PlayerData.PlayerInfo profilePlayer;

	private PlayerData.DailyRankingUserInfo dailyRanking;

	/// <summary>
	/// Profile character id last confirmed by the server, or the player's id at open;
	/// CheckRequestProfile compares it with PlayerData.player.profile_id to decide whether a
	/// request is needed.
	/// </summary>
	private int cacheProfileID;

	/// <summary>
	/// Action waiting for the profile-character reply; it is cleared after it runs so a later reply
	/// does not repeat it.
	/// </summary>
	private System.Action callbackAvatar;

	/// <summary>
	/// Owned by this popup: destroyed on Close and before SetMyProfile builds a new one.
	/// </summary>
	private CharacterModel charaModel;

	private string TextIDFormat
	{
		get { return LocalizeDB.f_GetLocalize("profile", "Profile_IDFormat"); }
	}

	private string TextLvFormat
	{
		get { return LocalizeDB.f_GetLocalize("profile", "Profile_LevelFormat"); }
	}

	private string TextScoreFormat
	{
		get { return LocalizeDB.f_GetLocalize("profile", "Profile_ScoreFormat"); }
	}

	private string TextGoodFormat
	{
		get { return LocalizeDB.f_GetLocalize("profile", "Profile_GoodFormat"); }
	}

	//--------------------------------------------------
	// External Functions
	//--------------------------------------------------

	public static void OpenMyProfile(bool _dispose = true)
	{
		PopupProfile popup = ((PopupProfile)GeneralRoot.popup.Find("Profile"));
		// Find gives null when no popup is registered as "Profile"; then nothing opens.
		if (popup != null)
		{
			popup.type = ProfileType.Mine;
			popup.cacheProfileID = PlayerData.player.profile_id;

			// The flag only chooses which of the two popup-stack calls opens the popup.
			if (_dispose)
			{
				GeneralRoot.popup.PushOpenDispose("Profile");
			}
			else
			{
				GeneralRoot.popup.PushOpen("Profile");
			}
		}
	}

	//--------------------------------------------------
	// Life Cycle
	//--------------------------------------------------

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(true, false, false, false);
		GeneralRoot.hud.UpsideButtons(true);

		// Widgets are filled before the window opens, so it never shows stale values.
		InitProfile();

		window.Open();

		// Lets the reply to a request made by CheckRequestProfile reach this popup; it stays
		// registered until Closed, not Close.
		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_ProfileChara, RecvCallback_ProfileCharacter);
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);

		if (charaModel != null)
		{
			GameObject.Destroy(charaModel.gameObject);
			charaModel = null;
		}
	}

	public override void Closed()
	{
		NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_ProfileChara, RecvCallback_ProfileCharacter);
	}

	public override void LeftButtonListener()
	{
		// Leaving the popup waits until the profile character is synced with the server.
		CheckRequestProfile(() =>
		{
			GeneralRoot.popup.ClosePop();
		});
	}

	public override void RightButtonListener()
	{
		CheckRequestProfile(() =>
		{
			GeneralRoot.popup.PushOpen("Menu");
		});
	}

	//--------------------------------------------------
	// UI Action
	//--------------------------------------------------

	public void OnClick_Avatar()
	{
		if (type == ProfileType.Mine)
		{
			PopupProfileSelectList.OpenProfileList();
		}
	}

	public void OnClick_Rename()
	{
		CheckRequestProfile(() => {
			PopupInputName.OpenChangeName();
		});
	}

	public void OnClick_Vip()
	{
		CheckRequestProfile(() => {
			GeneralRoot.popup.PushOpen("VipList");
		});
	}

	public void OnClick_Guild()
	{
		CheckRequestProfile(() =>{
			Debug.Log("OnClick Guild");
		});
	}

	public void OnClick_NyaCode()
	{
		CheckRequestProfile(() => {
			GeneralRoot.popup.PushOpen("NyaCode");
		});
	}

	public void OnClick_Good()
	{
		Debug.Log("OnClick Good");
	}

	//--------------------------------------------------
	// Callbacks
	//--------------------------------------------------

	private void RecvCallback_ProfileCharacter(Protocol.NetworkRecvData _recv)
	{
		// The backdrop opened by RequestProfileCharacter is closed before the window check, so it
		// is hidden even when the popup closed while waiting.
		GeneralRoot.profile.backdrop.Close(false);
		
		if (window.isClose || window.isClosed)
		{
			return;
		}
		
		ProtocolPlayer.RecvProfileCharacter recvData = _recv as ProtocolPlayer.RecvProfileCharacter;
		
		// On failure the cache keeps its old id, so the next action sends the request again, and
		// the stored action waits until a later CheckRequestProfile replaces it.
		if (recvData.apiSuccess)
		{
			cacheProfileID = recvData.profileCharacterID;
			
			if (callbackAvatar != null)
			{
				callbackAvatar();
				callbackAvatar = null;
			}
		}
	}

	//--------------------------------------------------
	// Private functions
	//--------------------------------------------------

	private void InitProfile()
	{
		switch (type)
		{
			case ProfileType.Mine:
				{
					profilePlayer = PlayerData.player;
					SetMyProfile();
				}
				break;

			case ProfileType.Friend:
				break;

			case ProfileType.Ranking:
				break;
		}
	}

	private void SetMyProfile()
	{
		widgets.SetText("BaseInfo/Name", profilePlayer.name);
		widgets.SetText("Avatar/TamanekoModel/CanvasLayerSpace/ID", string.Format(TextIDFormat, profilePlayer.displayID));

		UITamaNekoThumb tamaneko = widgets.GetComponent<UITamaNekoThumb>("Avatar/UITamaNekoThumb");

		tamaneko.id = profilePlayer.profile_id;
		var canvasGO = widgets.GetGameObject("Avatar/TamanekoModel/CanvasLayerSpace");

		if (charaModel != null)
		{
			GameObject.Destroy(charaModel.gameObject);
			charaModel = null;
		}

		// The model uses PlayerData.player.profile_id, the same player as profilePlayer in the
		// Mine case.
		charaModel = CharacterModel.NewByCharaID(
			PlayerData.player.profile_id,
			canvasGO.transform,
			Vector3.zero,
			new Vector3(2.5f, 2.5f, 2.5f),
			true,
			string.Empty
			);
		
		
		bool isLvMax = false;

		// Counts as maxed only at the level cap, once experience reaches one below the next
		// level's total_exp; for example total_exp 10000 and experience 9999 give true.
		if (profilePlayer.level == GameDB.GetPlayerLevelCap())
		{
			var levelTble = PlayerDB.f_GetLevelTableByLevel(profilePlayer.level + 1);

			isLvMax = profilePlayer.experience >= (levelTble.total_exp - 1);
		}

		//レベルとランク表示
		widgets.SetText("PlayerInfo/MyInfo1/LevelInfo/Level/Text", string.Format(TextLvFormat, profilePlayer.level, profilePlayer.rank));
		widgets.ChangeImageList("PlayerInfo/MyInfo1/LevelInfo/Rank/Icon", profilePlayer.rank);

		//経験値ゲージ
		var gaugeValue = 0f;
		// Shows now/next as numbers and a fraction, e.g. 300 of 1200 gives 0.25; equal values,
		// including 0 and 0, or a maxed level show the Max label and a full gauge and skip the
		// division.
		if (profilePlayer.now_exp != profilePlayer.next_exp && !isLvMax)
		{
			widgets.SetImageValue("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Values/NowValue", profilePlayer.now_exp);
			widgets.SetImageValue("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Values/MaxValue", profilePlayer.next_exp);
			widgets.SetActive("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Values", true);
			widgets.SetActive("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Max", false);

			gaugeValue = (float)profilePlayer.now_exp / (float)profilePlayer.next_exp;
		}
		else
		{
			widgets.SetActive("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Values", false);
			widgets.SetActive("PlayerInfo/MyInfo1/LevelInfo/ExpGauge/Max", true);

			gaugeValue = 1f;
		}
		widgets.SetSlider("PlayerInfo/MyInfo1/LevelInfo/ExpGauge", gaugeValue);

		//VIP
		widgets.SetImageValue("PlayerInfo/MyInfo1/VipInfo/VipLv/Value", profilePlayer.vip);

		//ギルド
		widgets.SetText("PlayerInfo/MyInfo1/GuildInfo/Name", "クリナップクリンミセス");

		//High Score (Total)
		widgets.ChangeObjectList("HighScore/Total/Score", profilePlayer.high_score > 0 ? "Play" : "NoPlay");
		// ChangeObjectList picks the Play or NoPlay layout, and the stage and score text are
		// written only when a score exists.
		if (profilePlayer.high_score > 0)
		{
			widgets.SetText("HighScore/Total/Score/Play/Stage", GetStageName(profilePlayer.high_score_stage));
			widgets.SetText("HighScore/Total/Score/Play/Score/Text", string.Format(TextScoreFormat, profilePlayer.high_score));
		}

		//High Score (Weekly)
		widgets.ChangeObjectList("HighScore/Weekly/Score", profilePlayer.weekly_score > 0 ? "Play" : "NoPlay");
		if (profilePlayer.weekly_score > 0)
		{
			widgets.SetText("HighScore/Weekly/Score/Play/Stage", GetStageName(profilePlayer.weekly_score_stage));
			widgets.SetText("HighScore/Weekly/Score/Play/Score/Text", string.Format(TextScoreFormat, profilePlayer.weekly_score));
		}

		//High Score (Daily)
		widgets.ChangeObjectList("HighScore/Daily/Score", profilePlayer.daily_score > 0 ? "Play" : "NoPlay");
		if (profilePlayer.daily_score > 0)
		{
			widgets.SetText("HighScore/Daily/Score/Play/Stage", GetStageName(profilePlayer.daily_score_stage));
			widgets.SetText("HighScore/Daily/Score/Play/Score/Text", string.Format(TextScoreFormat, profilePlayer.daily_score));
		}

		widgets.SetText("Good/Count/Score/Text", string.Format(TextGoodFormat, profilePlayer.good_count));
	}

	private string GetStageName(int _stage_id)
	{
		TourDB.StageLocalize stage = TourDB.f_GetStageLocalizeDataByStageID(_stage_id);
		// An unknown stage id gives an empty name.
		return (stage != null) ? stage.GetLocalizeName() : string.Empty;
	}

	private void CheckRequestProfile(System.Action _callback)
	{
		// Runs the action at once when the cached id matches; otherwise it runs only after a
		// successful server reply.
		if (cacheProfileID != PlayerData.player.profile_id)
		{
			callbackAvatar = _callback;
			RequestProfileCharacter();
		}
		else
		{
			_callback();
		}
	}

	private void RequestProfileCharacter()
	{
		// The backdrop blocks input until RecvCallback_ProfileCharacter closes it.
		GeneralRoot.profile.backdrop.Open(false);
		NetworkManager.f_Request(new ProtocolPlayer.SendProfileCharacter(PlayerData.player.profile_id));
	}
}
