/*
 * Boots the game. Awake covers the screen with a black mask, wipes out instantly, shows the
 * loading indicator and hides touch effects. Initialization sets initializing and starts a
 * coroutine that adds all general scenes between two short waits and then clears the flag. Start
 * writes default options for any missing SaveData keys, applies the volumes and finger offset, and
 * forces a change to Title.
 */
using UnityEngine;
using System.Collections;

public class SceneInitialize : SceneMain
{
    private void Awake()
    {
        GeneralRoot.foreground.f_FadeMask(Color.black);
        GeneralRoot.foreground.f_WipeOutQuick();
        GeneralRoot.foreground.f_NowLoading(true, 0.0f, 0.0f);

        GeneralRoot.touchEffect.f_Display(false);
    }

    //----------------------------------------
    //  OnInitializeScene
    //----------------------------------------
    public override void f_OnInitializeScene()
    {
        // Stays true until WaitLoadScene finishes, about 0.2 seconds later.
        initializing = true;

        // The coroutine is started by its name as a string, so renaming WaitLoadScene means
        // changing this argument too.
        StartCoroutine("WaitLoadScene");
    }

    public override void f_OnStartScene()
    {
        InitializeOption();

        GeneralRoot.foreground.f_FadeBlackOut(0.0f, true);

        SceneSequence.f_ChangeSceneForce("Title", 0, null, false);
    }

    private void InitializeOption()
    {
        // Only missing keys get defaults, so values already saved are kept. Volumes default to 1.0
        // and the three push flags to 1.
        if (!SaveData.f_ExistKey("Option.BgmVolume")) { SaveData.f_SetFloat("Option.BgmVolume", 1.0f); }
        if (!SaveData.f_ExistKey("Option.SeVolume")) { SaveData.f_SetFloat("Option.SeVolume", 1.0f); }
        if (!SaveData.f_ExistKey("Option.FingerOffset")) { SaveData.f_SetFloat("Option.FingerOffset", ShootingCtx.fingerOffsetDefalut); }
        if (!SaveData.f_ExistKey("Option.PushingEvent")) { SaveData.f_SetInt("Option.PushingEvent", 1); }
        if (!SaveData.f_ExistKey("Option.PushingGenerate")) { SaveData.f_SetInt("Option.PushingGenerate", 1); }
        if (!SaveData.f_ExistKey("Option.PushingTimeSale")) { SaveData.f_SetInt("Option.PushingTimeSale", 1); }

        AudioManager.bgmVolume = SaveData.f_GetFloat("Option.BgmVolume", 1.0f);
        AudioManager.seVolume = SaveData.f_GetFloat("Option.SeVolume", 1.0f);
        // The UI system's sound-effect volume copies AudioManager's, so both start with the same
        // value.
        Extra.UI.UISystem.seVolume = AudioManager.seVolume;

        //　フィンガーオフセットを読み込む
        ShootingCtx.fingerOffset =  SaveData.f_GetFloat("Option.FingerOffset", ShootingCtx.fingerOffsetDefalut);
    }

    //----------------------------------------
    //  WaitLoadScene
    //----------------------------------------
    private IEnumerator WaitLoadScene()
    {
        yield return new WaitForSeconds(0.1f);

        // The waits before and after adding all general scenes are 0.1 seconds each.
        GeneralRoot.f_AddAllGeneralScene();

        yield return new WaitForSeconds(0.1f);

        initializing = false;
    }
}
