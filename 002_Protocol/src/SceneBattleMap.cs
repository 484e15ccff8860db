/*
 * Runs the battle-map scene. Init shows the loading screen, starts BGM, clears signage, starts
 * BattleMapData, binds the canvas to the main camera, registers the popup root and launches
 * WaitLoad. WaitLoad waits for BattleMapData's first reply, sets up the HUD, loads the area and
 * then clears initializing. f_OnReadyScene hides the loading screen, and destroy undoes the popup
 * registration and ends BattleMapData's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBattleMap : SceneMain
{
    public Canvas canvasMainCamera;
    public PopupBase popupRoot;

    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    // ========================================
    // 親クラスからオーバーライドされる実装
    // ==========
    // シーン準備に入った段階でコールされる関数
    public override void f_OnInitializeScene()
    {
        GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);

        Debug.Log("SceneMode: " + SceneMain.integer);
        AudioManager.f_PlayBGM("BGM0", "0002Map");

        GeneralRoot.hud.signage.ClearMessage();

        // Sets BattleMapData's initializing flag, which WaitLoad's first loop polls.
        BattleMapData.Instance.Initialize();

        canvasMainCamera.worldCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

        RegistPopupSystem();

        // Inherited flag; WaitLoad clears it only after both the data and the area have loaded.
        initializing = true;
        StartCoroutine("WaitLoad");
    }

    public override void f_OnReadyScene()
    {
        GeneralRoot.foreground.f_NowLoading(false, 250f, -550f);
    }

    // シーン開始が可能になった段階でコールされる
    public override void f_OnStartScene()
    {
    }

    // シーン破棄に入った段階でコールされる関数
    public override void f_OnDestroyScene()
    {
        UnregistPopupSystem();
        BattleMapData.Instance.EndBattleMap();
    }

    void SetGeneralHud()
    {
        // Reads battleUserDatas, so it is called from WaitLoad only after the first reply.
        GeneralRoot.hud.DisplayBattleMap(BattleMapData.Instance.battleUserDatas.Length);
        GeneralRoot.hud.UpsidePlayersDefault();
    }

    void RegistPopupSystem()
    {
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Root("BattleMapRoot");
    }

    void UnregistPopupSystem()
    {
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(popupRoot);
    }

    IEnumerator WaitLoad()
    {
        while (BattleMapData.Instance.initializing)
        {
            yield return new WaitForEndOfFrame();
        }

        SetGeneralHud();

        GeneralRoot.background.display = false;

        // Needs areaID from the first reply; the loop below then waits until the area reports it
        // is no longer loading.
        SpaceBattleMap.ChangeArea(BattleMapData.Instance.areaID);

        while (SpaceBattleMap.area.isLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        initializing = false;
    }

    public void OnClick_Stage(int _stageNumber)
    {
        GeneralRoot.stage.OpenBattleMapStageDetail(_stageNumber);
    }
}
