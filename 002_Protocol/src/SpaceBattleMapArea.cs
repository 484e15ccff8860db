/*
 * Represents one area of the map. New instantiates the area prefab, builds one background per
 * AreaMap row and one stage per AreaSetting row, and then sets the view camera's horizontal clamp
 * from the background positions. Load activates the area and loads backgrounds and stages; Unload
 * reverses this and deactivates it. isLoading reports whether any background or stage is still
 * loading. Stages are keyed by stage_number so players can find theirs through GetStage.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceBattleMapArea : MonoBehaviour
{
    #region 
    [SerializeField]
    public Transform transformBG;
    [SerializeField]
    public Transform transformStages;
    [SerializeField]
    public Transform transformEffects;
    #endregion

    #region 
    public int areaID { get; private set; }
    public Dictionary<int, SpaceBattleMapStage> dicStage { get { return dicStageInfo; } }
    public bool isLoading { get { return GetLoading(); } }
    #endregion
    #region 
    /// <summary>
    /// Keyed by stage_number. Dictionary.Add in CreateStages throws if the setting rows for an area
    /// repeat a stage number.
    /// </summary>
    private Dictionary<int, SpaceBattleMapStage> dicStageInfo = new Dictionary<int, SpaceBattleMapStage>();
    private List<SpaceBattleMapAreaBG> listBG = new List<SpaceBattleMapAreaBG>();
    #endregion

    #region Mono
    void Awake() {}
    void Start() {}
    void Update() {}
    #endregion

    #region Instance
    public static SpaceBattleMapArea New(int _areaID, Transform _parent)
    {
        GameObject o = (GameObject)GameObject.Instantiate(SpaceBattleMap.prefabs.o_area);
        o.transform.SetParent(_parent);
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.name = _areaID.ToString();
        SpaceBattleMapArea area = o.GetComponent<SpaceBattleMapArea>();
        // areaID must be set before CreateBGs and CreateStages, because both query BattleDB with
        // it.
        area.areaID = _areaID;
        area.CreateBGs();
        area.CreateStages();
        return area;
    }
    #endregion
    #region Externel Func
    /// <summary>
    /// Returns null for a stage number this area does not have, rather than throwing.
    /// </summary>
    public SpaceBattleMapStage GetStage(int _stageNumber)
    {
        SpaceBattleMapStage info = null;
        if (dicStageInfo != null) { dicStageInfo.TryGetValue(_stageNumber, out info); }
        return info;
    }

    public void Load()
    {
        gameObject.SetActive(true);

        LoadBG();

        foreach(SpaceBattleMapStage item in dicStageInfo.Values)
        {
            item.Load();
        }
    }

    public void Unload()
    {
        UnloadBG();

        foreach (SpaceBattleMapStage item in dicStageInfo.Values)
        {
            item.Unload();
        }

        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        foreach(SpaceBattleMapStage item in dicStage.Values)
        {
            item.Refresh();
        }
    }
    #endregion
    #region Innber Func
    private void CreateBGs()
    {
        BattleDB.AreaMap[] data = BattleDB.f_GetAreaMapDataArrayByAreaID(areaID);
        // Midpoint of the row indices, used to centre the strip of backgrounds on x = 0. With
        // three rows it is (3 - 1) / 2 = 1.
        float centerIndex = ((float)data.Length - 1f) / 2f;

        for(int i = 0; i < data.Length; i++)
        {
            listBG.Add(SpaceBattleMapAreaBG.New(data[i].area_map_id, data[i].map_index, centerIndex, transformBG));
        }

        // Runs after the loop because it reads the positions of the backgrounds just created. It
        // expects the area to have at least one AreaMap row.
        SetCamera();
    }

    private void CreateStages()
    {
        BattleDB.AreaSetting[] data = BattleDB.f_GetAreaSettingDataArrayByAreaID(areaID);
        for(int i = 0; i < data.Length; i++)
        {
            SpaceBattleMapStage info = SpaceBattleMapStage.New(areaID, data[i].stage_number, transformStages);
            dicStageInfo.Add(data[i].stage_number, info);
        }
    }

    private void SetCamera()
    {
        // Both bounds start at the first background, and the loop widens them to the leftmost and
        // rightmost background centres.
        float minClamp = listBG[0].transform.localPosition.x;
        float maxClamp = listBG[0].transform.localPosition.x;

        for(int i = 1; i < listBG.Count; i ++)
        {
            Vector3 clamp = listBG[i].transform.localPosition;
            if(clamp.x < minClamp) { minClamp = clamp.x; }
            if(clamp.x > maxClamp) { maxClamp = clamp.x; }
        }

        // 7.2 is the background width that SpaceBattleMapAreaBG also uses as its spacing. Adding
        // half of it on each side moves the range from the tile centres out to the outer tile
        // edges. For example, centres at -7.2, 0 and 7.2 give a range of -10.8 to 10.8.
        minClamp = minClamp - 7.2f / 2;
        maxClamp = maxClamp + 7.2f / 2;

        SpaceBattleMap.view.SetCameraModeClamp(SpaceBattleMapViewCamera.CameraMode.Clamp, minClamp, maxClamp);
    }

    private void LoadBG()
    {
        for(int i = 0; i < listBG.Count; i ++)
        {
            listBG[i].Load();
        }
    }

    private void UnloadBG()
    {
        for(int i = 0; i < listBG.Count; i ++)
        {
            listBG[i].Unload();
        }
    }

    /// <summary>
    /// Returns on the first item still loading, checking backgrounds before stages. Stages
    /// currently always report false.
    /// </summary>
    private bool GetLoading()
    {
        foreach (SpaceBattleMapAreaBG item in listBG)
        {
            if (item.isLoading == true)
            {
                return true;
            }
        }
        foreach (SpaceBattleMapStage item in dicStageInfo.Values)
        {
            if (item.isLoading == true)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
