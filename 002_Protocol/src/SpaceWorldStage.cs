/*
 * Builds and drives one stage marker on the space world map. The static f_New creates the prefab,
 * places it from TourDB coordinates and creates its characters. It then picks one of three setups:
 * the tutorial, an area boss, or a normal stage whose look depends on PlayerData (not played, not
 * cleared or cleared). Every frame the boost and factory badges are read again from PlayerData.
 * Callers use the Init/Start pairs to run animations, f_Load, f_Unload and isLoading to manage the
 * spawned characters, and f_Refresh to rebuild the characters when the stage's boss or keeper
 * changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class SpaceWorldStage : MonoBehaviour
{
    public enum CharaType
    {
        Tamaneko = 0,
        StageBoss,
        AreaBoss,

        CharaTypeMax,
    }

    public enum StageStatus
    {
        NormalNotPlay,
        NormalNotCleared,
        NormalCleared,
        AreaBoss,
        Tutorial,

        StageStatusMax,
    }

    /// <summary>
    /// Set only in f_New; every PlayerData and TourDB lookup in this class is keyed by it.
    /// </summary>
    public int stageID { get; private set; }

    public Extra.UI.GameObjectList listStageButton;
    public GameObject buttonActiveFlash;
    public Extra.UI.GameObjectList listClearedNumber;
    public Extra.UI.GameObjectList listNotClearedNumber;
    public Extra.UI.GameObjectList listNotPlayNumber;
    public Extra.UI.GameObjectList listFence;
    public Extra.UI.GameObjectList listMission;

    public GameObject boostBase;
    public Extra.UI.GameObjectList listBoost;

    public GameObject factoryBase;
    public GameObject factoryButton;
    public Extra.UI.GameObjectList listFactory;

    public Extra.UI.ColliderButtonEvent stageButtonEvent;
    public Transform transformMarunekos;
    public Transform transformCharas;

    /// <summary>
    /// Level label parented under Space2DWorld.transformInstances rather than under this stage, so
    /// it does not go away with the stage; OnDestroy destroys it.
    /// </summary>
    private GameObject fenceLvText;

    /// <summary>
    /// Set by whichever setup f_New chose; f_AddMaruneko accepts new marunekos only when it is
    /// NormalCleared.
    /// </summary>
    private StageStatus stageStatus;

    /// <summary>
    /// Local spots for marunekos, seven in all; f_InitializeMaruneko shuffles the order in which
    /// they are handed out.
    /// </summary>
    private Vector3[] marunekoPos = new Vector3[]
    {
        new Vector3(0f, -1f, -3f),
        new Vector3(-0.6f, -0.7f, -3f),
        new Vector3(0.6f, -0.7f, -3f),
        new Vector3(-0.7f, -0.1f, -3f),
        new Vector3(0.7f, -0.1f, 0f),
        new Vector3(-0.6f, 0.4f, -3f),
        new Vector3(0.6f, 0.4f, 0f),
    };
    private List<SpaceWorldMaruneko> listMaruneko = new List<SpaceWorldMaruneko>(); 
    private List<SpaceWorldChara> listChara = new List<SpaceWorldChara>();

    /// <summary>
    /// Shuffled indices into marunekoPos; entry n gives the spot of the n-th maruneko added. It is
    /// filled only for normal stages.
    /// </summary>
    private List<int> listMarunekoPosIndex = new List<int>();

    public bool isLoading
    {
        get { return f_GetLoading(); }
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Boost and factory state are polled each frame, so the badges follow server time and collect
    /// state without any events.
    /// </summary>
    void Update()
    {
        f_UpdateBoost();
        f_UpdateFactory();
    }

    void OnDestroy()
    {
        if (fenceLvText != null)
        {
            Destroy(fenceLvText.gameObject);
        }
    }

    public void f_OnClick_Stage()
    {
        Debug.Log("f_OnClick_Stage: " + stageID);
        SpaceWorld.scene.f_OnClick_Stage(stageID);
    }

    public void f_OnClick_StageFactory()
    {
        Debug.Log("f_OnClick_StageFactory: " + stageID);
        SpaceWorld.scene.f_OnClick_CollectFactoryStage(stageID);
    }

    public static SpaceWorldStage f_New(int _stageID, Transform _parent)
    {
        GameObject prefab = SpaceWorld.prefabs.o_stage;
        GameObject instance = UnityEngine.Object.Instantiate<GameObject>(prefab);

        instance.transform.SetParent(_parent);

        TourDB.Stage dbStage = TourDB.f_GetStageDataByStageID(_stageID);
        instance.transform.localPosition = new Vector3(dbStage.pos_x, dbStage.pos_y, 0f);
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        instance.name = _stageID.ToString();

        SpaceWorldStage stage = instance.GetComponent<SpaceWorldStage>();
        // stageID has to be set before f_CreateChara and the setup methods, because all of them
        // look up data by it.
        stage.stageID = _stageID;
        stage.f_CreateChara();

        // This one stage ID gets the tutorial setup, and other stages are split by the TourDB boss
        // flag. Only normal stages get the maruneko spot shuffle.
        if (stage.stageID == 101000001)
        {
            stage.f_SetStageInfoTutorial();
        }
        else
        {
            if (dbStage.boss_stage_flg == 1)
            {
                stage.f_SetStageInfoAreaBoss();
            }
            else
            {
                stage.f_SetStageInfo();
                stage.f_InitializeMaruneko();
            }
        }

        return stage;
    }

    /// <summary>
    /// Forwards to every spawned maruneko and character; isLoading reports true while any of them
    /// is still loading.
    /// </summary>
    public void f_Load()
    {
        for (int i = 0; i < listMaruneko.Count; i++)
        {
            listMaruneko[i].Load();
        }

        for (int i = 0; i < listChara.Count; i++)
        {
            listChara[i].Load();
        }
    }

    public void f_Unload()
    {
        for (int i = 0; i < listMaruneko.Count; i++)
        {
            listMaruneko[i].Unload();
        }

        for (int i = 0; i < listChara.Count; i++)
        {
            listChara[i].Unload();
        }
    }

    public void f_Refresh()
    {
        f_RefreshChara();
    }

    /// <summary>
    /// Returns true only when a maruneko was actually created; the cap comes from the stage's
    /// territory grade.
    /// </summary>
    public bool f_AddMaruneko(int _marunekoID)
    {
        if (stageStatus != StageStatus.NormalCleared)
        {
            return false;
        }

        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stageID);
        int marunekoMax = 0;

        if (stageInfo == null)
        {
            marunekoMax = 0;
        }
        else
        {
            // Integer ceiling of grade / 10: grades 1 to 10 allow 1, grades 11 to 20 allow 2, and
            // grade 0 allows none.
            marunekoMax = (stageInfo.territory_grade + 9) / 10;
        }

        if (listMaruneko.Count < marunekoMax)
        {
            f_CreateMaruneko(_marunekoID);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the stage as not cleared with its marunekos hidden, so f_StartFirstClearStage can
    /// later switch it to cleared. PlayerData must already hold this stage's info.
    /// </summary>
    public void f_InitFirstClearStage()
    {
        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stageID);

        listStageButton.Change("NotCleared");
        listNotClearedNumber.Change(stageInfo.stageDB.stage_num);

        transformMarunekos.gameObject.SetActive(false);
    }

    public void f_StartFirstClearStage()
    {
        // The coroutines are started by name string, so renaming an IEnumerator method makes these
        // calls fail at runtime rather than at compile time.
        StartCoroutine("FirstClearStage");
    }

    /// <summary>
    /// Hides the characters until AppearStageBoss shows them with its entrance animation.
    /// </summary>
    public void f_InitAppearStageBoss()
    {
        transformCharas.gameObject.SetActive(false);
    }

    public void f_StartAppearStageBoss()
    {
        StartCoroutine("AppearStageBoss");
    }

    public void f_SetActiveMission(bool _active)
    {
        listMission.gameObject.SetActive(_active);
    }

    public void f_StartClearAreaBoss()
    {
        StartCoroutine("ClearAreaBoss");
    }

    public Vector3 f_GetMissionAttackPos()
    {
        // Only the first character is used; with no characters, the origin is returned.
        if (1 <= listChara.Count)
        {
            return listChara[0].GetMissionAttackPos();
        }

        return Vector3.zero;
    }

    public void f_StartMissionAttack()
    {
        StartCoroutine("MissionAttack");
    }

    private void f_SetStageInfo()
    {
        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stageID);

        if (stageInfo != null)
        {
            stageButtonEvent.interactable = true;

            // A status above 1 counts as cleared; 0 and 1 both show the not-cleared button.
            if (1 < stageInfo.status)
            {
                listStageButton.Change("Cleared");
                listClearedNumber.Change(stageInfo.stageDB.stage_num);
                stageStatus = StageStatus.NormalCleared;
            }
            else
            {
                listStageButton.Change("NotCleared");
                listNotClearedNumber.Change(stageInfo.stageDB.stage_num);
                stageStatus = StageStatus.NormalNotCleared;
            }

            // The button flashes when this stage is among the last played stage IDs.
            buttonActiveFlash.SetActive(Array.Exists(PlayerData.lastPlayStageIDs, l => l == stageID));

            if (stageInfo.is_challenge_mission == true)
            {
                listMission.Change("Challenge");

                // The Challenge variant has children Mission1 to Mission3, and the first
                // mission_clear_count of them show Clear. For example, a count of 2 marks Mission1
                // and Mission2 Clear and Mission3 NotClear.
                for (int i = 0; i < 3; i++)
                {
                    Extra.UI.GameObjectList list = listMission.transform.Find("Challenge/Mission" + (i + 1)).GetComponent<Extra.UI.GameObjectList>();

                    if (i < stageInfo.mission_clear_count)
                    {
                        list.Change("Clear");
                    }
                    else
                    {
                        list.Change("NotClear");
                    }
                }
            }
            else
            {
                listMission.Change("None");
            }
        }
        else
        {
            // No player record means the stage has not been reached, so the button is disabled.
            // The fence shows only when the player's level is below the requirement; otherwise the
            // stage is held back by an earlier one.
            TourDB.Stage dbStage = TourDB.f_GetStageDataByStageID(stageID);

            stageButtonEvent.interactable = false;
            listStageButton.Change("NotPlay");
            listNotPlayNumber.Change(dbStage.stage_num);
            listMission.Change("None");

            if (dbStage.need_user_level > PlayerData.player.level)
            {
                listFence.Change("Disp");
                f_CreateFenceLvText(dbStage.need_user_level);
                Debug.Log(string.Format("Limit Level(NeedLV:{0}/UserLV:{1}) StageID({2})", dbStage.need_user_level, PlayerData.player.level, stageID));
            }
            else
            {
                listFence.Change("None");
                Debug.Log(string.Format("Not Cleared Prev Stage StageID({0})", stageID));
            }

            stageStatus = StageStatus.NormalNotPlay;
        }
    }

    private void f_CreateFenceLvText(int _lvText)
    {
        GameObject prefab = Space2DWorld.prefabs.o_lvText;
        GameObject instance = UnityEngine.Object.Instantiate<GameObject>(prefab);

        instance.transform.SetParent(Space2DWorld.transformInstances);
        instance.transform.localScale = Vector3.one;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localPosition = Vector3.zero;
        instance.name = stageID.ToString();

        // Shows the required level, and the projection component keeps the label positioned over
        // this stage's transform.
        instance.GetComponent<UnityEngine.UI.Text>().text = _lvText.ToString();
        Extra.UI.RectTransformProjection projection = instance.GetComponent<Extra.UI.RectTransformProjection>();
        projection.targetObject = transform;

        instance.SetActive(true);

        fenceLvText = instance;
    }

    /// <summary>
    /// Area boss stages show no button or mission, cannot be clicked, and keep only the boss
    /// character made in f_CreateChara.
    /// </summary>
    private void f_SetStageInfoAreaBoss()
    {
        stageButtonEvent.interactable = false;
        listStageButton.Change("None");
        listMission.Change("None");
        stageStatus = StageStatus.AreaBoss;
    }

    /// <summary>
    /// The tutorial stage is clickable and drawn as cleared, with a text label in place of a stage
    /// number.
    /// </summary>
    private void f_SetStageInfoTutorial()
    {
        stageButtonEvent.interactable = true;
        listStageButton.Change("Cleared");
        listClearedNumber.Change("Tutorial");
        listMission.Change("None");
        stageStatus = StageStatus.Tutorial;
    }

    /// <summary>
    /// Shuffles the spot order by swapping slot 0 with a random slot from 1 to 6 (the int Range
    /// upper bound is exclusive) fourteen times, so the first maruneko does not always take slot 0.
    /// </summary>
    private void f_InitializeMaruneko()
    {
        listMarunekoPosIndex = new List<int>();

        for (int i = 0; i < marunekoPos.Length; i++)
        {
            listMarunekoPosIndex.Add(i);
        }

        for (int i = 0; i < marunekoPos.Length * 2; i++)
        {
            int newIndex = UnityEngine.Random.Range(1, marunekoPos.Length);
            int tmpIndex = listMarunekoPosIndex[newIndex];

            listMarunekoPosIndex[newIndex] = listMarunekoPosIndex[0];
            listMarunekoPosIndex[0] = tmpIndex;
        }
    }

    private void f_CreateMaruneko(int _marunekoID)
    {
        // The spot is picked by the current count, so the n-th maruneko takes
        // listMarunekoPosIndex[n]. This relies on f_InitializeMaruneko having filled the list,
        // which the NormalCleared check in f_AddMaruneko ensures.
        SpaceWorldMaruneko maruneko = SpaceWorldMaruneko.f_New(_marunekoID, transformMarunekos, marunekoPos[listMarunekoPosIndex[listMaruneko.Count]]);
        listMaruneko.Add(maruneko);
    }

    private void f_CreateChara()
    {
        TourDB.Stage dbStage = TourDB.f_GetStageDataByStageID(stageID);

        if (dbStage.boss_stage_flg == 1)
        {
            // Derives a character ID from the boss model ID: it keeps the digits below 10,000,000,
            // drops the last two, then shifts back and adds 120000000. For example, 23456789
            // becomes 3456789, then 34567, then 123456700. f_GetDisplayCharas uses the same
            // formula.
            int bossID = (dbStage.boss_model_id % 10000000) / 100;
            int characterID = bossID * (100) + 120000000;

            SpaceWorldChara chara = SpaceWorldChara.f_New(characterID, transformCharas, CharaType.AreaBoss, true, stageID);
            listChara.Add(chara);
        }
        else
        {
            DispCharacterInfo[] charas = f_GetDisplayCharas();

            for (int i = 0; i < charas.Length; i++)
            {
                // The fourth argument is true for stage bosses and false for the keeper character.
                SpaceWorldChara chara = SpaceWorldChara.f_New(charas[i].characterID, transformCharas, charas[i].charaType, charas[i].charaType != CharaType.Tamaneko, stageID);
                listChara.Add(chara);
            }
        }
    }

    private void f_RefreshChara()
    {
        TourDB.Stage dbStage = TourDB.f_GetStageDataByStageID(stageID);

        // Area boss stages keep their fixed boss, so they are never rebuilt.
        if (dbStage.boss_stage_flg == 1)
        {
            return;
        }

        DispCharacterInfo[] charas = f_GetDisplayCharas();
        bool changed = false;

        // Rebuilds only when the count or the set of character IDs differs; the same IDs in
        // another order count as unchanged.
        if (charas.Length == listChara.Count)
        {
            for (int i = 0; i < listChara.Count; i++)
            {
                if (!Array.Exists(charas, _c => _c.characterID == listChara[i].characterID))
                {
                    changed = true;
                    break;
                }
            }
        }
        else
        {
            changed = true;
        }

        if (!changed)
        {
            return;
        }

        // Destroys and recreates all characters rather than patching the list.
        for (int i = 0; i < listChara.Count; i++)
        {
            Destroy(listChara[i].gameObject);
        }

        listChara.Clear();

        f_CreateChara();
    }

    private class DispCharacterInfo
    {
        public int characterID = 0;
        public CharaType charaType;
    }

    /// <summary>
    /// Returns at most one entry, and a stage boss occupying the stage wins over a keeper
    /// character. With no player record, or with neither one set, the array is empty.
    /// </summary>
    private DispCharacterInfo[] f_GetDisplayCharas()
    {
        List<DispCharacterInfo> listDispCharacterInfo = new List<DispCharacterInfo>();
        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stageID);

        if (stageInfo != null)
        {
            if (0 < stageInfo.stage_boss_stage_id)
            {
                TourDB.Stage dbStage = TourDB.f_GetStageDataByStageID(stageInfo.stage_boss_stage_id);
                int bossID = (dbStage.boss_model_id % 10000000) / 100;
                int characterID = bossID * (100) + 120000000;

                listDispCharacterInfo.Add(new DispCharacterInfo()
                {
                    characterID = characterID,
                    charaType = CharaType.StageBoss,
                });
            }
            else if (0 < stageInfo.keeper_character_seq_num)
            {
                PlayerData.CharacterInfo charaInfo = PlayerData.f_GetCharacterInfo(stageInfo.keeper_character_seq_num);

                listDispCharacterInfo.Add(new DispCharacterInfo()
                {
                    characterID = charaInfo.character_id,
                    charaType = CharaType.Tamaneko,
                });
            }
        }

        return listDispCharacterInfo.ToArray();
    }

    private void f_UpdateBoost()
    {
        PlayerData.StageBoostInfo stageBoostInfo = PlayerData.f_GetStageBoostInfo(stageID);

        // The boost shows only inside its inclusive server time window. For example, with start
        // 100 and end 200 it displays at 100 and at 200 but not at 201.
        if (stageBoostInfo != null
            && stageBoostInfo.boost_type > 0
            && stageBoostInfo.start_time <= PlayerData.f_ServerUnixTime() && PlayerData.f_ServerUnixTime() <= stageBoostInfo.end_time)
        {
            boostBase.SetActive(true);
            listBoost.Change(stageBoostInfo.boost_type);
        }
        else
        {
            boostBase.SetActive(false);
            listBoost.Change("None");
        }
    }

    private void f_UpdateFactory()
    {
        PlayerData.StageFactoryInfo stageFactoryInfo = PlayerData.f_GetStageFactoryInfo(stageID);

        // The factory badge and collect button show only while collecting is possible.
        if (stageFactoryInfo != null && stageFactoryInfo.is_enable_collect)
        {
            factoryBase.SetActive(true);
            factoryButton.SetActive(true);
            listFactory.Change(stageFactoryInfo.factory_type);
        }
        else
        {
            factoryBase.SetActive(false);
            factoryButton.SetActive(false);
            listFactory.Change("None");
        }
    }

    private bool f_GetLoading()
    {
        for (int i = 0; i < listMaruneko.Count; i++)
        {
            if (listMaruneko[i].isLoading)
            {
                return true;
            }
        }

        for (int i = 0; i < listChara.Count; i++)
        {
            if (listChara[i].isLoading)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Paired with f_InitFirstClearStage: waits for the end of the frame, then switches the button
    /// to cleared and shows the marunekos again.
    /// </summary>
    private IEnumerator FirstClearStage()
    {
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(stageID);

        yield return new WaitForEndOfFrame();

        listStageButton.Change("Cleared");
        listClearedNumber.Change(_stageInfo.stageDB.stage_num);

        transformMarunekos.gameObject.SetActive(true);
    }

    private IEnumerator AppearStageBoss()
    {
        // Pushes each character 2 units along -z during the 5.5 second entrance, with its actions
        // disabled, then puts it back and enables actions again.
        for (int i = 0; i < listChara.Count; i++)
        {
            listChara[i].transform.localPosition = listChara[i].transform.localPosition + new Vector3(0f, 0f, -2f);
        }

        transformCharas.gameObject.SetActive(true);

        for (int i = 0; i < listChara.Count; i++)
        {
            listChara[i].ChangeState("born_front");
            listChara[i].SetEnableAction(false);
        }

        AudioManager.f_PlaySE("Jyamaboss", 1.0f);

        yield return new WaitForSeconds(5.5f);

        for (int i = 0; i < listChara.Count; i++)
        {
            listChara[i].transform.localPosition = listChara[i].transform.localPosition + new Vector3(0f, 0f, 2f);
            listChara[i].SetEnableAction(true);
        }
    }

    private IEnumerator ClearAreaBoss()
    {
        List<float> _listAddPosY = new List<float>();
        // Half the virtual screen height in world units at 100 pixels per unit; for example, a
        // height of 1280 gives 6.4.
        float _targetPosY = VirtualScreen.height / 100f / 2f;

        for (int i = 0; i < listChara.Count; i++)
        {
            _listAddPosY.Add(_targetPosY - listChara[i].transform.position.y);
            listChara[i].ChangeState("down_front", true);
            listChara[i].SetEnableAction(false);
        }

        // Never ends by itself and runs until the object is disabled or destroyed. Each character
        // rises by one eighth of its starting gap per second, so about eight seconds cover that
        // gap, and it keeps rising past it.
        while (true)
        {
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < listChara.Count; i++)
            {
                Vector3 _pos = listChara[i].transform.localPosition;
                _pos.y += (_listAddPosY[i] / 8f) * Time.deltaTime;
                listChara[i].transform.localPosition = _pos;
            }
        }
    }

    /// <summary>
    /// Plays the first character's attack for five seconds, and checks the count again after the
    /// wait.
    /// </summary>
    private IEnumerator MissionAttack()
    {
        if (1 <= listChara.Count)
        {
            listChara[0].ChangeState("attack_front", true);
            listChara[0].SetEnableAction(false);
        }

        yield return new WaitForSeconds(5.0f);

        if (1 <= listChara.Count)
        {
            listChara[0].SetEnableAction(true);
        }
    }
}
