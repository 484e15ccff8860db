/*
 * Fills and opens the information window of the shooting pause screen from ShootingCtx: the stage
 * title and thumbnail, a clear-condition block and a mission block. Open opens the window first
 * and then refreshes every widget, so the content reflects ShootingCtx at the moment of opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShootingDialogInfo : MonoBehaviour
{
    public PopupWindow window;
    public Text title;
    public UIStageThumb stageThumb;

    //---(widgets)---
    [Header("Widgets")]
    public GameObject condition;
    public GameObject rankingAttack;
    public Text clearCond;
    public Image clearIcon;
    public GameObject mission;
    public Extra.UI.ImageList[] missionIcons;
    public GameObject missionComplete;
    public GameObject missionNotChallenge;
    public Text missionBriefing;
    //---

    public void Open()
    {
        window.Open();

        UpdateWidgets();
    }
    /// <summary>
    /// Closes quickly unless told otherwise.
    /// </summary>
    public void Close(bool _quick = true)
    {
        window.Close(_quick);
    }
    private void UpdateWidgets()
    {
        UpdateTitle();
        UpdateClearCond();
        UpdateMission();
    }
    private void UpdateTitle()
    {
        title.text = ShootingCtx.stageName;
        stageThumb.SetById(ShootingCtx.stageIconID);
    }
    /// <summary>
    /// The tutorial case comes first, then a stage with a clear target, and otherwise the challenge
    /// message. The tutorial and challenge cases reuse the rankingAttack panel with different
    /// localized text.
    /// </summary>
    private void UpdateClearCond()
    {
        if (ShootingCtx.isTutorial)
        {
            condition.SetActive(false);
            rankingAttack.SetActive(true);
            // Needs a child named Message that carries a Text.
            rankingAttack.transform.Find("Message").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTutorialMessage");
        }
        else if (ShootingCtx.isExistClearTarget)
        {
            condition.SetActive(true);
            rankingAttack.SetActive(false);
            if (ShootingCtx.isBossStage)
            {
                // Boss stages show only the boss message, with no score.
                clearCond.text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTargetBossMessage");
                clearIcon.gameObject.SetActive(false);
            }
            else
            {
                // The target score fills the {0} slot in front of the localized message; both
                // branches hide clearIcon.
                clearCond.text = string.Format("{0}" + LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTargetScoreMessage"), ShootingCtx.targetScore);
                clearIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            condition.SetActive(false);
            rankingAttack.SetActive(true);
            rankingAttack.transform.Find("Message").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuChallengeMessage");
        }
    }
    /// <summary>
    /// Three icons show how many missions are cleared: with missionClearCount 2, icons 0 and 1 are
    /// on and icon 2 is off. At 3 or more, all icons are on and the complete badge replaces the
    /// briefing. When the mission is not being challenged, all icons are off and the not-challenge
    /// badge shows.
    /// </summary>
    private void UpdateMission()
    {
        if (ShootingCtx.isExistMission)
        {
            mission.SetActive(true);

            if (ShootingCtx.isChallengeMission)
            {
                if (ShootingCtx.missionClearCount < 3)
                {
                    missionIcons[0].Change(ShootingCtx.missionClearCount > 0 ? "on" : "off");
                    missionIcons[1].Change(ShootingCtx.missionClearCount > 1 ? "on" : "off");
                    missionIcons[2].Change(ShootingCtx.missionClearCount > 2 ? "on" : "off");
                    missionComplete.SetActive(false);
                    missionNotChallenge.SetActive(false);
                    missionBriefing.gameObject.SetActive(true);
                    missionBriefing.text = ShootingCtx.missionText;
                }
                else
                {
                    missionIcons[0].Change("on");
                    missionIcons[1].Change("on");
                    missionIcons[2].Change("on");
                    missionComplete.SetActive(true);
                    missionNotChallenge.SetActive(false);
                    missionBriefing.gameObject.SetActive(false);
                }
            }
            else
            {
                missionIcons[0].Change("off");
                missionIcons[1].Change("off");
                missionIcons[2].Change("off");
                missionComplete.SetActive(false);
                missionNotChallenge.SetActive(true);
                missionBriefing.gameObject.SetActive(false);
            }
        }
        else
        {
            mission.SetActive(false);
        }
    }
}
