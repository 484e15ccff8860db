/*
 * Fills and handles one row of the stage boss list, reading its stage ID from the dialog manager's
 * stageBossStageIDs by row index; a refresh shows the stage and its boss, and a click sends the ID
 * back to the dialog manager.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIWorldDialogStageBossElement : MonoBehaviour {
    public UIStageThumb stageIcon;
    public UIMatoNekoThumb matonekoIcon;
    public Text stageText;

    // Use this for initialization
    void Start()
    {
    }

    public void OnRefresh( LayoutElementEco _item )
    {
        int stageID = UIWorld.dialogManager.stageBossStageIDs[_item.index];
        var stageData = PlayerData.f_GetStageInfo( stageID );
        var bossStageData = TourDB.f_GetStageDataByStageID( stageData.stage_boss_stage_id );

        // Uses the same boss-ID arithmetic as the area boss dialog.
        int modelNum = bossStageData.boss_model_id % 10000000 / 100;
        int matonekoID = modelNum * 100 + 120000000;
        
        stageIcon.SetById( stageData.stage_id );
        matonekoIcon.SetById( matonekoID );
        stageText.text = stageData.stageText.GetLocalizeName();
    }

    public void OnClick( LayoutElementEco _item )
    {
        int stageID = UIWorld.dialogManager.stageBossStageIDs[_item.index];
        UIWorld.dialogManager.f_OnClick_DialogStageBoss( stageID );
    }
}
