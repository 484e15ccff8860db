/*
 * Sets up the guild scene. Initialization adds the general scenes additively and then calls
 * f_SetGeneralRoot, which the root event callback also calls. The left-button callback sets the
 * foreground to block raycasts and changes the scene to World.
 */
using UnityEngine;

public class SceneGuild : SceneMain
{
    //============================================================
    //  SceneMain
    //============================================================
    //----------------------------------------
    //  OnInitializeScene
    //----------------------------------------
    public override void f_OnInitializeScene()
    {
        // The general scenes are added before the root setup, which runs once here and again on
        // each root event.
        f_SetGeneralAdditive();
        f_SetGeneralRoot();
    }

    //============================================================
    //  General
    //============================================================
    //----------------------------------------
    //  GeneralRoot.f_AddGeneralEvent
    //----------------------------------------
    private void f_Callback_RootEvent()
    {
        f_SetGeneralRoot();
    }

    //----------------------------------------
    //  GeneralMenu.f_AddGeneralLeftEvent
    //----------------------------------------
    private void f_Callback_LeftButton()
    {
        // Raycast blocking on the foreground is enabled before the change to World is requested.
        GeneralRoot.foreground.blocksRaycasts = true;
        // The three false flags and the null argument are passed through to SceneSequence
        // unchanged.
        SceneSequence.f_ChangeScene("World", 0, null, false, false, false);
    }

    //----------------------------------------
    //  GeneralMenu.f_AddGeneralMainEvent
    //----------------------------------------
    private void f_Callback_MainButton()
    {
    }

    //----------------------------------------
    //  GeneralMenu.f_AddGeneralRightEvent
    //----------------------------------------
    private void f_Callback_RightButton()
    {
    }

    //============================================================
    //  General Member
    //============================================================
    //----------------------------------------
    //  f_SetGeneralAdditive
    //----------------------------------------
    private void f_SetGeneralAdditive()
    {
        // Adds five general scenes in this order: menu, chara, payment, profile, setting.
        GeneralRoot.f_AddGeneralScene("GeneralMenu");
        GeneralRoot.f_AddGeneralScene("GeneralChara");
        GeneralRoot.f_AddGeneralScene("GeneralPayment");

        GeneralRoot.f_AddGeneralScene("GeneralProfile");
        GeneralRoot.f_AddGeneralScene("GeneralSetting");
    }

    //----------------------------------------
    //  f_SetGeneralRoot
    //----------------------------------------
    private void f_SetGeneralRoot()
    {
    }
}
