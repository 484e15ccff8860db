// The content of the world map's, the stage's, the shooting run's (with its bundles' cut-in prefabs) and the result's scenes (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	static void Content(GeneralStage _stage)
	{
		// The deck popup shows the stage's deck, of three slots.
		_stage.popupSelectChara.selectChara = _stage.selectChara;
		_stage.selectChara.deckCharas = Slots(_stage.selectChara.deckCharas, 3);
		// The detail's territory gauge (found by its path when the detail opens) with its ring.
		_stage.popupStageDetail.widgetsRoot.Find("StageType/UITorus").GetComponent<UITerritoryGrade>();
		Rings(_stage);
		Row<StageElementDropIcon>(_stage.popupStageDetail.itemScrollView, _stage.popupStageDetail);
		Row<StageElementCharaIcon>(_stage.selectChara.scrollViewCharacter, _stage.selectChara, _stage);
		// The banneko popup lists and picks the stage's banneko, one selection in the scene (as the deck's).
		_stage.popupSelectBanneko.selectBanneko = _stage.selectBanneko;
		Row<StageElementBannekoIcon>(_stage.selectBanneko.scrollViewBanneko, _stage.selectBanneko, _stage);
	}

	// The map's UI (its managers, the dialogs' among them); its root answers the HUD's buttons through its events: the character
	// list, the events, the menu.
	static void Content(SceneWorld _world)
	{
		UIWorld _ui = Child(_world, "UIWorld", typeof(UIWorld)).GetComponent<UIWorld>();
		UIWorldPopupBase _root = Root<UIWorldPopupBase>(_world, "Root", GeneralHudLeftButton.Label.CharaList, GeneralHudCenterButton.Label.Event, GeneralHudRightButton.Label.Menu);
		_root.isRoot = true;
		_world.popupRoot = _root;
		// The map's dialogs' boss list.
		Row<UIWorldDialogStageBossElement>(_ui.UIDialogManager.stageBossScrollView);
	}

	static void Content(SceneResult _result)
	{
		// The result's root answers the HUD's centre button through its event (the scene labels it for the way back).
		UIResultPopupBase _root = Root<UIResultPopupBase>(_result, "Root", 0, GeneralHudCenterButton.Label.Map, 0);
		_root.isRoot = true;
		_result.popupRoot = _root;
		Rings(_result);
		// The character experience dialog shows each deck character (the deck's three slots).
		_result.dialogManager.dialogCharaExpUp.charas = Slots(_result.dialogManager.dialogCharaExpUp.charas, 3);
		// The bonus effects are off until the code switches them on.
		UIResultMainNormal _normal = _result.resultNormal;
		UIResultMainRanking _ranking = _result.resultRanking;
		foreach (GameObject _effect in new[] { _normal.hitRateBonus, _normal.effectHitRateBonusStar, _normal.comboBonus, _normal.effectComboBonusStar,
			_normal.effectBonusScore, _ranking.dailyUserHitRateBonus, _ranking.dailyUserComboBonus, _ranking.dailyEffectBonusScore,
			_ranking.userHitRateBonus, _ranking.userComboBonus, _ranking.userEffectBonusScore })
			_effect.SetActive(false);
		// The territory gauge's effect on its ring.
		Extra.UI.GameObjectList _effects = _result.resultNormal.territoryGrade.effectGaugeList;
		_effects.Add("0", Child(_effects, "0", typeof(ParticleSystem)));
		Row<ResultElementDropItemIcon>(_result.resultNormal.dropScrollView, _result.resultNormal);
		Row<ResultElementDropItemIcon>(_result.resultSkip.skipDropScrollView, _result.resultSkip);
	}

	// A bundle's prefab as the bundle holds it: a skill's cut-in (Cutin<character id>) holds its ShootingCutin, hidden until the skill
	// shows it.
	static void Asset(Object _asset)
	{
		if (_asset is GameObject _prefab && _prefab.name.StartsWith("Cutin"))
		{
			_prefab.AddComponent<ShootingCutin>();
			_prefab.SetActive(false);
		}
		// Its numbers draw every digit, as the scenes' do.
		if (_asset is GameObject _numbers)
			Digits(_numbers);
	}

	static void Content(SceneShooting _shooting)
	{
		// The first-play shooting keeps the scene's own field: the objects below, no field bundle.
		_shooting.fieldID = 0;
		// The control aims the scene's cannon with the scene's camera; the cannon's ball is a prefab.
		_shooting.control.cannon.ball.gameObject.SetActive(false);
		_shooting.control.cannon = _shooting.cannon;
		_shooting.control.shootingCamera = _shooting.GetComponent<ShootingCamera>();
		_shooting.cannon.ball.gameObject.SetActive(false);
		_shooting.dialogInfo.missionIcons = Slots(_shooting.dialogInfo.missionIcons, 3);
		_shooting.dialogPause.missionIcons = Slots(_shooting.dialogPause.missionIcons, 3);
		// The score's popup is a prefab; the fever gauge's pattern scrolls its material's detail texture.
		_shooting.score.scoreEffect.gameObject.SetActive(false);
		UnityEngine.UI.Image _pattern = _shooting.feverGauge.uvAnim.GetComponent<UnityEngine.UI.Image>();
		_pattern.material = new Material(_pattern.material);
		_pattern.material.SetTexture("_DetailTex", new Texture2D(64, 64));
		// Three characters' slots, each button with a balloon per skill type (1 to 3).
		for (int i = 0; i < 3; i++)
		{
			UIShootingCharaButton _button = Child(_shooting, "Chara/Chara" + i, typeof(ShootingChara)).GetComponent<ShootingChara>().uiCharaButton;
			_button.skillBalloon = Slots(_button.skillBalloon, 4);
			// Its tap: the skill (the centre one) or the change to that character.
			_button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => _shooting.f_OnClickCharaButton(_button));
		}
		// The balls and targets by model id (every shipped stage has the one target model), and the sky.
		foreach (int _model in new[] { 0, 1 })
			Prefab<ShootingBall>(_shooting, "Space/Resources/Balls/Ball" + _model).model_id = _model;
		Prefab<ShootingMatoneko>(_shooting, "Space/Resources/Objects/Object300100100").model_id = 300100100;
		Child(_shooting, "Space/Resources/Objects/Props/Sky/Model", typeof(Animator));
	}
}
