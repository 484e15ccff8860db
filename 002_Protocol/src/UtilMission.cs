/*
 * Builds display text for a stage's missions from TourDB records. GetMissionText fills a localized
 * format string chosen by mission type and range type. Element and battle-type missions insert the
 * matching name from CharacterDB, the element-count mission also adds the count, the pass mission
 * uses its own mission_text, and every other type inserts only the count. GetMissionTextAll joins
 * a stage's missions with line breaks and can append the stage's free text in red.
 */
using UnityEngine;

public class UtilMission : MonoBehaviour
{
    /// <summary>
    /// Mission types (TourDB.StageMission.mission_type) whose text is built from the deck. The
    /// values follow the result screen, which lists 8 to 12 as types with no shooting progress
    /// (UIResultDialogManager), and TourDB, which keeps 11 and 12 for time missions; so the three
    /// deck conditions take 8 to 10. Nothing in the code fixes the pass mission's value: 15 is
    /// chosen, past the stat types that follow 12.
    /// </summary>
    public enum CommandType
    {
        CHARACTER_ELEMENT = 8,
        CHARACTER_BATTLE_TYPE = 9,
        CHARACTER_ELEMENT_COUNT = 10,
        CHARACTER_MILITARY_RECRUITMENT_NEKO_PASS = 15,
    }

    public static string GetMissionText(TourDB.StageMission _stageMission)
    {
        string _missionText = string.Empty;

        // The localized record is fetched for every type, including the pass mission, which does
        // not use it.
        TourDB.MissionLocalize _missionDB = TourDB.f_GetMissionLocalizeDataByMissionType(_stageMission.mission_type, _stageMission.range_type);
        switch (_stageMission.mission_type)
        {
            case (int)CommandType.CHARACTER_ELEMENT:    //	属性×１体
                {
                    _missionText = string.Format(_missionDB.GetLocalizeName(), CharacterDB.GetElementTypeText((CharacterDB.ElementType)_stageMission.mission_param));
                    break;
                }
            case (int)CommandType.CHARACTER_BATTLE_TYPE://	バトル特性×１体
                {
                    _missionText = string.Format(_missionDB.GetLocalizeName(), CharacterDB.GetBattleTypeText((CharacterDB.BattleType)_stageMission.mission_param));
                    break;
                }
            case (int)CommandType.CHARACTER_ELEMENT_COUNT:// 属性キャラ×３体以上
                {
                    // The element name is passed as the first format argument and mission_count as
                    // the second.
                    _missionText = string.Format(_missionDB.GetLocalizeName(), CharacterDB.GetElementTypeText((CharacterDB.ElementType)_stageMission.mission_param), _stageMission.mission_count);
                    break;
                }
            case (int)CommandType.CHARACTER_MILITARY_RECRUITMENT_NEKO_PASS:
                {
                    _missionText = _stageMission.mission_text;
                    break;
                }
            default:
                {
                    // Any type not listed above lands here, and only mission_count is passed to
                    // the format.
                    _missionText = string.Format(_missionDB.GetLocalizeName(), _stageMission.mission_count);
                    break;
                }
        }
        return _missionText;
    }

    public static string GetMissionTextAll(int _stageID, int _missionNum, bool _addFreeText = false)
    {
        string _text = string.Empty;

        TourDB.StageMission[] _missionDB = TourDB.f_GetMissionDataByStageID(_stageID, _missionNum);

        if (_missionDB.Length != 0)
        {
            // Missions are joined with a line break between each pair, with none before the first
            // or after the last.
            for (int i = 0; i < _missionDB.Length; i++)
            {
                if (i > 0)
                {
                    _text += "\n";
                }
                _text += GetMissionText(_missionDB[i]);
            }
        }

        if (_addFreeText == true)
        {
            // The separator is added only when mission text already exists, so a stage with no
            // missions gets just the free text.
            if (string.IsNullOrEmpty(_text) == false)
            {
                _text += "\n";
            }

            _text += GetMissionFreeText(_stageID, _missionNum);
        }

        return _text;
    }


    public static string GetMissionFreeText(int _stageID, int _missionNum)
    {
        TourDB.StageMissionText _db = TourDB.f_GetMissionTextDataByStageID(_stageID, _missionNum);
        // The free text is wrapped in a rich-text colour tag, so the Text that shows it needs rich
        // text enabled to render red instead of showing the raw tags.
        string _missionText = "<color=#DA0F00FF>" + _db.GetLocalizeName() + "</color>";
        return _missionText;
    }
}
