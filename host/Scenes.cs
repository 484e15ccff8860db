// The scenes' content that a scene file would hold and the jobs need (popup names, event wiring, inspector arrays and slots,
// prefabs by model id, a scene's data components), set as the engine loads each scene: before it wakes, as its serialized
// values are (EngineHost.sceneContent). The content of each scene is a Content overload taking the scene's root component.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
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

	// The events that scene files wire to the code's handlers: "<owner>.<event>=<handler>", the owner each component of that class in
	// the scene, the event and the handler reached from it through its fields (a handler alone is the owner's own).
	static readonly string[] Joins = {
		"SceneTitle.dialogAgreement.onClickYes=f_Callback_AgreementYes", "SceneTitle.dialogAgreement.onClickNo=f_Callback_AgreementNo",
		"SceneTitle.dialogAppUpdate.onClickOk=f_OnClick_ApplicationUpdate", "GeneralRoot.dialogSystemExit.onClickYes=OnClick_Exit",
		"GeneralHudBackdrop.panel.onFinished=OnFinished", "DialogBackdrop.panel.onFinished=OnFinished",
		"SceneTitle.dialogAccountTransfer.onClickYes=dialogAccountTransfer.Close", "SceneTitle.dialogAccountTransfer.onClickNo=dialogAccountTransfer.Close",
		"GeneralRoot.dialogSystemExit.onClickNo=dialogSystemExit.Close",
		"GeneralLogin.popupLoginBonus.onClosed=OnClosePopupLoginBonus",
		"GeneralLogin.popupMonthly.onClosed=OnClosePopupMonthly", "GeneralLogin.popupMonthly.onPurchase=OnClosePopupMonthlyMovePurchase",
		"SceneWorld.popupRoot.OnClickLeftButton=f_OnClick_LeftButton", "SceneWorld.popupRoot.OnClickCenterButton=f_OnClick_CenterButton",
		"SceneWorld.popupRoot.OnClickRightButton=f_OnClick_RightButton", "SceneResult.popupRoot.OnClickCenterButton=f_OnClick_CenterButton_Root",
		"SceneRanking.popupRoot.openRoot=OnOpenRoot", "SceneAchieve.popupRoot.openRoot=OnOpenRoot", "SceneFriend.popupRoot.openRoot=Callback_OpenRoot",
		"SceneFriend.uiFriendMenu.window.onClosed=OnClosedWindow", "SceneFriend.uiFriendList.window.onClosed=OnClosedWindow",
		"SceneGacha.popupRoot.openRoot=OnOpenRoot", "SceneGacha.popupTicket.onClosed=OnClosed_SelectTicket",
		"SceneGacha.popupResult.onClosed=OnClosed_GachaResult", "GachaResultElement.scaleTween.onFinished=OnFinishedTween",
		"SceneGacha.paginate.onClickPrev=OnClick_PagingPrev", "SceneGacha.paginate.onClickNext=OnClick_PagingNext",
		"SceneGacha.pagingView.scrollRectPaging.onPageChanged=OnPageChanged_Gacha",
		"PopupCharaInfo.gradeUp.onFlashOut=OnFlashOut", "PopupCharaInfo.paginate.onClickPrev=OnClick_Prev",
		"PopupCharaInfo.paginate.onClickNext=OnClick_Next", "PopupCharaList.scrollSizeTween.onFinished=OnTweenList",
		"PopupVipList.paginate.onClickPrev=OnClick_ArrowLeft", "PopupVipList.paginate.onClickNext=OnClick_ArrowRight",
		"PopupVipList.pagingView.scrollRectPaging.onPageChanged=OnChange_Page",
		"PopupEventGrowReceive.dialogWarningMax.onClickYes=OnClickMaxWarningMove",
		"PopupEventGrowReceive.dialogWarningMax.onClickNo=OnClickMaxWarningClose",
		"PopupEventGrowReceive.dialogWarningMax.window.onClosed=OnClosedMaxWarning", "SceneTutorial.popupMenu.onClosed=OnClosed_TutorialMenu",
		"LuaCompoTutoWindow.window.onOpened=cb_open_window", "LuaCompoTutoWindow.window.onClosed=cb_close_window",
		"LuaCompoTutoWindow.typeWriter.onWritten=OnWritten", "LuaCompoTutoWindow.typeWriter.onWritten=cb_write_message",
		"LuaCompoTutoWindow.typeWriter.onErased=cb_erase_message", "LuaCompoTutoWindow.closeButton.onClick=OnClick_CloseButton",
		"LuaCompoTutoWindow.paginate.onClickPrev=OnClick_PrevButton", "LuaCompoTutoWindow.paginate.onClickNext=OnClick_NextButton",
		"LuaCompoTutoBackdrop.backdrop.onOpened=cb_open_backdrop", "LuaCompoTutoBackdrop.backdrop.onClosed=cb_close_backdrop" };

	// The centre button's label of each popup whose class answers it, as its action names it (a scene's root goes to the map).
	static readonly string[] CenterLabels = {
		"PopupCharaList=Sell", "PopupEquipItem=Use", "PopupEventGrowReceive=Decide", "PopupFriendSearch=Search", "PopupInputName=Decide",
		"PopupMultiOperate=Decide", "PopupVipList=CheckLv", "StagePopupStageDetail=Go", "StagePopupBattleMapStageDetail=Go",
		"StagePopupSelectChara=Start", "StagePopupSelectBanneko=Decide", "UIBattleRoomPopupRoom=Start" };

	// The numbers that the code gives values past 999, each with the most it gives: "<owner>.<field>=<most>" (a field's "/<path>" the
	// number found at that path under it). The HUD's coins and jewels up to the caps that the code checks (GameDB's MaxCoinCount and
	// MaxJewelCount), the scores (ints) up to an int's most, a character's experience in the result within a level up to the largest
	// step of CharacterDB-ExpTable.
	static readonly string[] MostValues = {
		"GeneralHudCoin.point=99999999", "GeneralHudJewel.point=99999", "UIShootingScore.imageScore=2147483647",
		"UIResultCharaExpUpChara.nowValue=2600", "UIResultCharaExpUpChara.nextValue=2600",
		"UIResultMainNormal.scoreValue=2147483647", "UIResultMainBattle.scoreValue=2147483647", "UIResultMainRanking.dailyUserScoreValue=2147483647",
		"UIResultMainRanking.userScoreValue=2147483647", "UIResultDialogManager.dialogHighScoreWidgets/HighScore/NewScore/NewScoreValue=2147483647" };

	// The host's scenes, and the bundles' prefabs, load with their content from now on.
	public static void Load()
	{
		EngineHost.sceneContent -= Content;
		EngineHost.sceneContent += Content;
		EngineHost.assetContent -= Asset;
		EngineHost.assetContent += Asset;
		EngineHost.componentContent -= Made;
		EngineHost.componentContent += Made;
	}

	// A number that scene content lacks, made when the code first asks for it (by path, or under a clone), holds every value
	// that its callers give (an int's most, as the scores) and draws each digit.
	static void Made(Component _made)
	{
		if (_made is Extra.UI.ImageValue _number)
		{
			_number.maxValue = int.MaxValue;
			Digits(_number);
		}
	}

	static void Content(Scene _scene, GameObject _root)
	{
		Apply(_root);
	}

	// The content of the scene under the root (the boot scene's objects take it too).
	public static void Apply(GameObject _root)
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
		Digits(_root);
		// The paging controls' arrows fade (a Tweener on each), and their fade's end moves the control on; each arrow's tap is the
		// control's.
		foreach (UIPaginateButton _paging in _root.GetComponentsInChildren<UIPaginateButton>(true))
		{
			foreach (UnityEngine.UI.Button _arrow in new[] { _paging.prevButton, _paging.nextButton })
			{
				var _fade = _arrow.gameObject.AddComponent<Extra.UI.AlphaTween>();
				_fade.graphic = _arrow.GetComponent<UnityEngine.UI.Image>();
				_fade.onFinished.AddListener(_paging.OnFinishedTween);
			}
			_paging.prevButton.onClick.AddListener(_paging.OnClickPrev);
			_paging.nextButton.onClick.AddListener(_paging.OnClickNext);
		}
		MonoBehaviour[] _all = _root.GetComponentsInChildren<MonoBehaviour>(true);
		foreach (MonoBehaviour _c in _all)
		{
			// Each popup's window, and each dialog's for its owner, hands its opening and closing on to the component's Opened and Closed.
			PopupWindow _window = Reach(_c, "window") as PopupWindow ?? (Reach(_c, "dialog") as DialogBase)?.window;
			if (_window != null)
			{
				if (_c.GetType().GetMethod("Opened", Type.EmptyTypes) != null)
					Join(_window.onOpened, _c, "Opened");
				if (_c.GetType().GetMethod("Closed", Type.EmptyTypes) != null)
					Join(_window.onClosed, _c, "Closed");
			}
			// A dialog's backdrop, and the HUD's, is hidden until it opens, and fades in from nothing.
			if ((_c is DialogBackdrop || _c is GeneralHudBackdrop) && Reach(_c, "panel") is Extra.UI.AlphaTween _panel)
			{
				_panel.from = 0f;
				_panel.gameObject.SetActive(false);
			}
			// A paging view's pages scroll in its one page layout.
			if (_c is Extra.UI.PagingView _pages)
				_pages.scrollRectPaging.layoutGroupEco = _pages.layoutGroupPage;
			if (_c is PopupBase _popup)
				Hud(_popup);
			// A HUD widget's button calls the widget's OnClick.
			if (_c.GetType().Name.StartsWith("GeneralHud") && Reach(_c, "button") is UnityEngine.UI.Button _button && _c.GetType().GetMethod("OnClick", Type.EmptyTypes) != null)
				Join(_button.onClick, _c, "OnClick");
			// A dialog manager's dialogs: each OK and Yes to its Yes handler, each No to its No handler.
			string _dialogs = new[] { "f_OnClick_Dialog", "OnClick_Dialog" }.FirstOrDefault(_h => _c.GetType().GetMethod(_h + "Yes") != null);
			if (_dialogs != null)
				foreach (object _dialog in _c.GetType().GetFields().Select(_f => _f.GetValue(_c)))
				{
					if (_dialog is DialogOk _ok)
						Join(_ok.onClickOk, _c, _dialogs + "Yes");
					if (_dialog is DialogYesNo _yesNo)
					{
						Join(_yesNo.onClickYes, _c, _dialogs + "Yes");
						Join(_yesNo.onClickNo, _c, _dialogs + "No");
					}
				}
		}
		foreach (string _join in Joins)
		{
			string[] _sides = _join.Split('=');
			string _owner = _sides[0].Substring(0, _sides[0].IndexOf('.')), _event = _sides[0].Substring(_owner.Length + 1);
			int _dot = _sides[1].LastIndexOf('.');
			foreach (MonoBehaviour _c in _all.Where(_c => _c.GetType().Name == _owner))
				Join(Reach(_c, _event), Reach(_c, _dot < 0 ? "" : _sides[1].Substring(0, _dot)), _sides[1].Substring(_dot + 1));
		}
	}

	// The object at the path of fields (or properties) from _from, null where one is missing.
	static object Reach(object _from, string _path)
	{
		foreach (string _name in _path.Split('.', StringSplitOptions.RemoveEmptyEntries))
		{
			FieldInfo _field = _from?.GetType().GetField(_name);
			_from = _field != null ? _field.GetValue(_from) : _from?.GetType().GetProperty(_name)?.GetValue(_from);
		}
		return _from;
	}

	// The event calls the target's method; a method that takes nothing ignores the event's argument.
	static void Join(object _event, object _target, string _method)
	{
		MethodInfo _add = _event.GetType().GetMethod("AddListener");
		Type _action = _add.GetParameters()[0].ParameterType;
		MethodInfo _handler = _target.GetType().GetMethod(_method);
		// A handler's optional parameters take their defaults.
		object[] _defaults = _handler.GetParameters().Select(_p => _p.DefaultValue).ToArray();
		UnityAction _plain = _defaults.Length == 0 ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), _target, _handler) : () => _handler.Invoke(_target, _defaults);
		Delegate _call = _handler.GetParameters().Length == _action.GetMethod("Invoke").GetParameters().Length
			? Delegate.CreateDelegate(_action, _target, _handler)
			: _action == typeof(UnityAction) ? _plain
			: (Delegate)typeof(Scenes).GetMethod("Ignore", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(_action.GetGenericArguments())
				.Invoke(null, new object[] { _plain });
		_add.Invoke(_event, new object[] { _call });
	}
	static UnityAction<T> Ignore<T>(UnityAction _call) { return _arg => _call(); }

	// Each popup's HUD buttons where its scene sets none: on where the popup answers them (its class gives that listener a body; the
	// right one's default opens the menu), labelled by that answer (a step back, or to the map from a scene's root; the menu).
	static void Hud(PopupBase _popup)
	{
		if (_popup.leftButton.interactable || _popup.centerButton.interactable || _popup.rightButton.interactable)
			return;
		bool _isRoot = _popup.popupName?.EndsWith("Root") == true;
		string _center = CenterLabels.FirstOrDefault(_l => _l.StartsWith(_popup.GetType().Name + "="))?.Split('=')[1] ?? (_isRoot ? "Map" : "None");
		Buttons(_popup, Answers(_popup, "Left") ? (_isRoot ? GeneralHudLeftButton.Label.ToMap : GeneralHudLeftButton.Label.Back) : 0,
			Answers(_popup, "Center") ? Enum.Parse<GeneralHudCenterButton.Label>(_center) : 0, Answers(_popup, "Right") ? GeneralHudRightButton.Label.Menu : 0);
		// A centre setting of its own that the popup switches to (a secret room's host's, with another player in the room) is the one
		// that answers; the popup's plain setting shows the same label, off.
		foreach (FieldInfo _other in _popup.GetType().GetFields().Where(_f => _f.FieldType == typeof(GeneralHudCenterButton.Ctx) && _f.Name != "centerButton"))
		{
			_other.SetValue(_popup, new GeneralHudCenterButton.Ctx { label = _popup.centerButton.label, interactable = _popup.centerButton.interactable });
			_popup.centerButton.interactable = false;
		}
	}

	// Whether the popup's class answers that button: a listener of its own with a body (an empty one is at most nop, ret), or PopupBase's
	// right one, the menu.
	static bool Answers(PopupBase _popup, string _button)
	{
		MethodInfo _listener = _popup.GetType().GetMethod(_button + "ButtonListener");
		return _listener.DeclaringType == typeof(PopupBase) ? _button == "Right" : _listener.GetMethodBody().GetILAsByteArray().Length > 2;
	}

	// A popup's HUD buttons: each on with its label, off without one.
	static void Buttons(PopupBase _popup, GeneralHudLeftButton.Label _left, GeneralHudCenterButton.Label _center, GeneralHudRightButton.Label _right)
	{
		_popup.leftButton.label = _left;
		_popup.leftButton.interactable = _left != 0;
		_popup.centerButton.label = _center;
		_popup.centerButton.interactable = _center != 0;
		_popup.rightButton.label = _right;
		_popup.rightButton.interactable = _right != 0;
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

	// A scene's root popup, a child of the scene, with its HUD buttons as the scene sets them.
	static T Root<T>(Component _scene, string _name, GeneralHudLeftButton.Label _left, GeneralHudCenterButton.Label _center, GeneralHudRightButton.Label _right) where T : PopupBase
	{
		T _root = Child(_scene, _name, typeof(T)).GetComponent<T>();
		Buttons(_root, _left, _center, _right);
		return _root;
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

	// Each number (ImageValue) under the root draws every digit of the most that it shows, without leading zeros: a slot for each
	// digit, and one more for a sign where it shows one, each slot an Image beside the first.
	static void Digits(GameObject _root)
	{
		MonoBehaviour[] _all = _root.GetComponentsInChildren<MonoBehaviour>(true);
		foreach (string _entry in MostValues)
		{
			string[] _sides = _entry.Split('=');
			string _owner = _sides[0].Substring(0, _sides[0].IndexOf('.'));
			string[] _path = _sides[0].Substring(_owner.Length + 1).Split('/', 2);
			foreach (MonoBehaviour _c in _all.Where(_c => _c.GetType().Name == _owner))
			{
				object _number = Reach(_c, _path[0]);
				if (_path.Length > 1)
					_number = ((Transform)_number).Find(_path[1]).GetComponent<Extra.UI.ImageValue>();
				((Extra.UI.ImageValue)_number).maxValue = int.Parse(_sides[1]);
			}
		}
		foreach (Extra.UI.ImageValue _number in _root.GetComponentsInChildren<Extra.UI.ImageValue>(true))
			Digits(_number);
	}

	static void Digits(Extra.UI.ImageValue _number)
	{
		_number.zeroSuppress = true;
		int _slots = _number.maxValue.ToString().Length + (_number.showPlus || _number.showPlusMinus || _number.minValue < 0 ? 1 : 0);
		_number.images = Slots(_number.images.ToArray(), _slots).ToList();
	}

	// The territory gauges' ring.
	static void Rings(Component _root)
	{
		foreach (UITorusGauge _gauge in _root.GetComponentsInChildren<UITorusGauge>(true).Where(_g => _g.gauges.Count == 0))
			_gauge.gauges.Add(Child(_gauge, "Ring", typeof(Extra.UI.TorusImage)).GetComponent<Extra.UI.TorusImage>());
	}
}
