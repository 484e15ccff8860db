// The scenes' content that a scene file would hold and the jobs need (popup names, event wiring, inspector arrays and slots,
// prefabs by model id, a scene's data components), set as the engine loads each scene: before it wakes, as its serialized
// values are (EngineHost.sceneContent). The content of each scene is a Content overload taking the scene's root component.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
	// The popups' names, as the code opens them: "<owner>.<field>=<name>".
	static readonly string[] PopupNames = {
		"SceneTitle.popupRoot=TitleRoot", "SceneWorld.popupRoot=WorldRoot", "SceneResult.popupRoot=ResultRoot",
		"SceneTutorial.popupRoot=TutorialRoot", "SceneTutorial.popupMenu=TutorialMenu", "SceneGeneralDebug.popupRoot=GeneralDebug",
		"SceneAchieve.popupRoot=Root", "SceneRanking.popupRoot=Root", "SceneRanking.popupBusy=RankingBusy",
		"ScenePresent.popupRoot=Root", "ScenePresent.popupBusy=PresentBusy", "ScenePresent.popupSuccess=PresentSuccess",
		"ScenePresent.popupInvalid=PresentInvalid", "ScenePresent.popupFailure=PresentFailure",
		"SceneLibrary.popupRoot=Root", "SceneLibrary.popupMaruneko=LibraryMaruneko", "SceneLibrary.popupTamaneko=LibraryTamaneko",
		"SceneLibrary.popupMatoneko=LibraryMatoneko", "SceneLibrary.popupActor=LibraryActor", "SceneLibrary.popupItem=LibraryItem",
		"SceneGacha.popupRoot=Root", "SceneGacha.popupDetail=GachaDetail", "SceneGacha.popupTicket=GachaTicket", "SceneGacha.popupResult=GachaResult",
		"SceneFriend.popupRoot=FriendRoot", "SceneFriend.popupFriendSearch=FriendSearch", "SceneFriend.popupMultiOperate=FriendMultiOperate",
		"SceneBattleRoom.popupRoot=BattleRoomRoot", "SceneBattleRoom.popupResultRoot=BattleRoomResultRoot",
		"SceneBattleRoom.popupRoom=BattleRoomRoom", "SceneBattleRoom.popupSearch=BattleRoomSearch", "SceneBattleMap.popupRoot=BattleMapRoot",
		"GeneralMenu.popupMenu=Menu", "GeneralMenu.popupSubMenu=SubMenu",
		"GeneralChara.popupCharaList=CharaList", "GeneralChara.popupCharaInfo=CharaInfo", "GeneralChara.popupEquipItem=EquipItem",
		"GeneralChara.popupExpItemUse=ExpItemUse", "GeneralChara.popupGradeUpResult=GradeUpResult",
		"GeneralEvents.popupEventList=Event", "GeneralEvents.popupEventBingo=EventBingo", "GeneralEvents.popupEventBingoDetail=EventBingoDetail",
		"GeneralEvents.popupEventGrowReceive=EventGrowReceive",
		"GeneralItem.generalItemList=Item", "GeneralItem.generalOyatsuDetail=OyatsuDetail", "GeneralItem.generalExpItemDetail=ExpItemDetail",
		"GeneralItem.generalGachaTicketDetailDetail=GachaTicketDetail",
		"GeneralLogin.popupEmpty=LoginEmpty", "GeneralLogin.popupLoginBonus=LoginBonus", "GeneralLogin.popupMonthly=MonthlyJewel",
		"GeneralLogin.popupWeeklyRanking=WeeklyRanking", "GeneralLogin.popupRankingReward=RankingReward",
		"GeneralOption.popupOption=Option", "GeneralOption.popupAccount=OptionAccount", "GeneralOption.popupTransfer=OptionTransfer",
		"GeneralOption.popupNews=OptionNews", "GeneralOption.popupHelp=OptionHelp", "GeneralOption.popupAgreement=OptionAgreement",
		"GeneralOption.popupPolicy=OptionPolicy", "GeneralOption.popupTradingRaw=OptionTradingRaw", "GeneralOption.popupPaymentRaw=OptionPaymentRaw",
		"GeneralOption.popupHowTo=OptionHowTo", "GeneralOption.popupBuyInfo=OptionBuyInfo", "GeneralOption.popupInquiry=OptionInquiry",
		"GeneralPayment.popupPayment=PaymentList", "GeneralPayment.popupVipList=VipList", "GeneralPayment.pupupNekocan=NekocanList",
		"GeneralPayment.popupCoin=CoinList",
		"GeneralProfile.popupProfile=Profile", "GeneralProfile.popupOthers=ProfileOthers", "GeneralProfile.popupFriend=ProfileFriend",
		"GeneralProfile.popupInputName=InputName", "GeneralProfile.popupSelect=ProfileSelectList", "GeneralProfile.popupNyacode=NyaCode",
		"GeneralShop.generalNormalShop=Shop", "GeneralShop.generalTemporaryShop=TemporaryShop",
		"GeneralStage.popupStageDetail=StageStageDetail", "GeneralStage.popupSelectChara=StageSelectChara",
		"GeneralStage.popupSelectBanneko=StageSelectBanneko", "GeneralStage.popupBattleMapStageDetail=StageBattleMapStageDetail",
		"GeneralWeb.popupWeb=WebView" };

	// The host's scenes load with their content from now on.
	public static void Load()
	{
		EngineHost.sceneContent -= Content;
		EngineHost.sceneContent += Content;
	}

	static void Content(Scene _scene, GameObject _root)
	{
		foreach (MonoBehaviour _main in _root.GetComponents<MonoBehaviour>())
		{
			MethodInfo _content = typeof(Scenes).GetMethod("Content", BindingFlags.NonPublic | BindingFlags.Static, new[] { _main.GetType() });
			if (_content != null)
				_content.Invoke(null, new object[] { _main });
			foreach (string _entry in PopupNames.Where(_n => _n.StartsWith(_main.GetType().Name + ".")))
			{
				string[] _parts = _entry.Substring(_main.GetType().Name.Length + 1).Split('=');
				((PopupBase)_main.GetType().GetField(_parts[0]).GetValue(_main)).popupName = _parts[1];
			}
		}
		// Each dialog hands its window's opening and closing on to its owner's Opened and Closed.
		foreach (MonoBehaviour _owner in _root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			FieldInfo _field = _owner.GetType().GetField("dialog");
			if (_field == null || !typeof(DialogBase).IsAssignableFrom(_field.FieldType))
				continue;
			PopupWindow _window = ((DialogBase)_field.GetValue(_owner)).window;
			MethodInfo _opened = _owner.GetType().GetMethod("Opened", Type.EmptyTypes), _closed = _owner.GetType().GetMethod("Closed", Type.EmptyTypes);
			if (_opened != null)
				_window.onOpened.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), _owner, _opened));
			if (_closed != null)
				_window.onClosed.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), _owner, _closed));
		}
		// The paging controls' arrows fade (a Tweener on each).
		foreach (UIPaginateButton _paging in _root.GetComponentsInChildren<UIPaginateButton>(true))
			foreach (UnityEngine.UI.Button _arrow in new[] { _paging.prevButton, _paging.nextButton })
				_arrow.gameObject.AddComponent<Extra.UI.AlphaTween>().graphic = _arrow.GetComponent<UnityEngine.UI.Image>();
	}

	// ---- what scene files hold, made as the scene would hold it ----
	// A child object made under the parent, with the components.
	static GameObject Child(Component _parent, string _name, params Type[] _components)
	{
		string _path = _name;
		for (Transform _t = _parent.transform; _t != null; _t = _t.parent)
			_path = _t.name + "/" + _path;
		return EngineHost.CreateObject("/" + _path, _components);
	}

	// A prefab: an inactive object that waits to be cloned.
	static T Prefab<T>(Component _parent, string _name) where T : Component
	{
		T _prefab = Child(_parent, _name, typeof(T)).GetComponent<T>();
		_prefab.gameObject.SetActive(false);
		return _prefab;
	}

	// An inspector array of _count slots: its first slot and clones of it beside it.
	static T[] Slots<T>(T[] _slots, int _count) where T : Component
	{
		return Enumerable.Range(0, _count).Select(i => i < _slots.Length ? _slots[i] : UnityEngine.Object.Instantiate(_slots[0], _slots[0].transform.parent)).ToArray();
	}

	// The territory gauges' ring.
	static void Rings(Component _root)
	{
		foreach (UITorusGauge _gauge in _root.GetComponentsInChildren<UITorusGauge>(true).Where(_g => _g.gauges.Count == 0))
			_gauge.gauges.Add(Child(_gauge, "Ring", typeof(Extra.UI.TorusImage)).GetComponent<Extra.UI.TorusImage>());
	}
}
