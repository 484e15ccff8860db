/*
 * One row in the debug stage list. The item index picks a stage ID from
 * DebugRoot.selectStage.stageIDs, the row shows its localized name (or the bare ID), and a click
 * passes the ID to DebugRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class DebugElementStage : MonoBehaviour
{
    public DebugRoot debugRoot;
    public Text nameText;

    void Start()
    {
    }

    public void OnRefresh(LayoutElementEco _item)
    {
        // The index stays in range because f_SetSelectStage creates exactly stageIDs.Length
        // elements after it rebuilds the array.
        int stageID = debugRoot.selectStage.stageIDs[_item.index];

        TourDB.StageLocalize stageLocalizeDB = TourDB.f_GetStageLocalizeDataByStageID(stageID);

        if (stageLocalizeDB != null)
        {
            nameText.text = stageLocalizeDB.GetLocalizeName() + "\n(" + stageID + ")";
        }
        else
        {
            nameText.text = stageID.ToString();
        }
    }

    public void OnClick(LayoutElementEco _item)
    {
        int stageID = debugRoot.selectStage.stageIDs[_item.index];

        debugRoot.f_OnClick_Stage(stageID);
    }
}
