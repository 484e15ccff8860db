/*
 * Central hub of the battle map. Static accessors give the other map classes the scene, the
 * prefabs, the view camera and the current area. ChangeArea tears down the current area and its
 * players, then builds the new area and only after that the players. Refresh passes down to the
 * area and then to each player.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceBattleMap : Singleton<SpaceBattleMap>
{
    #region
    public SceneBattleMap sceneBattleMap;
    [SerializeField]
    public SpaceBattleMapPrefabs instancePrefabs;
    [System.Serializable]
    public class SpaceBattleMapPrefabs
    {
        [Header("Objects")]
        public GameObject o_area;
        public GameObject o_areaBG;
        public GameObject o_stage;
        public GameObject o_player;
        [Header("Effects")]
        public GameObject o_missionAttack;
    }
    public SpaceBattleMapViewCamera viewCamera;
    public Transform instanceArea;
    public Transform instancePlayer;
    #endregion

    #region
    public static SceneBattleMap scene { get { return Instance.sceneBattleMap; } }
    public static SpaceBattleMapPrefabs prefabs { get { return Instance.instancePrefabs; } }
    public static SpaceBattleMapViewCamera view { get { return Instance.viewCamera; } }
    /// <summary>
    /// Null until the first ChangeArea call has finished CreateArea, and null again while
    /// ChangeArea is tearing down the old area.
    /// </summary>
    public static SpaceBattleMapArea area { get { return Instance.areaInfo; } }
    #endregion

    #region 
    /// <summary>
    /// Only one area exists at a time; ChangeArea replaces it.
    /// </summary>
    private SpaceBattleMapArea areaInfo;
    private List<SpaceBattleMapPlayer> listPlayer = new List<SpaceBattleMapPlayer>();
    #endregion

    #region Mono
    private void Awake() { }
    void Start() { }
    void Update() { }
    #endregion

    #region Externel Func
    #region Map
    /// <summary>
    /// Asking for the area that is already shown returns early, so nothing is rebuilt. On the first
    /// call areaInfo is null, so the teardown block is skipped.
    /// </summary>
    public static void ChangeArea(int _areaID)
    {
        Debug.Log("ChangeArea: "  + _areaID);
        if (Instance.areaInfo != null)
        {
            if(Instance.areaInfo.areaID == _areaID) { return; }

            area.Unload();
            // Unload destroys the loaded background models and deactivates the area before its
            // GameObject is destroyed.
            Destroy(area.gameObject);
            Instance.areaInfo = null;
            // The old area's player objects go with it, before the new area's players are made.
            for(int i = 0; i < Instance.listPlayer.Count; i++) { Destroy(Instance.listPlayer[i].gameObject); }
            Instance.listPlayer.Clear();
        }
        // This order is required: SpaceBattleMapPlayer.New calls SetPlayerInfo, which reads
        // SpaceBattleMap.area to find its stage. That would still be null if the players were
        // created first.
        Instance.CreateArea(_areaID);
        Instance.CreatePlayers();
    }

    public static void Refresh()
    {
        if(Instance.areaInfo != null)
        {
            Instance.areaInfo.Refresh();
        }
        for(int i = 0; i < Instance.listPlayer.Count; i++)
        {
            Instance.listPlayer[i].Refresh();
        }
    }
    #endregion
    #endregion
    #region Innber Func
    /// <summary>
    /// SpaceBattleMapArea.New builds the backgrounds and stages and sets the camera clamp. Load
    /// activates the area and starts the asset loads. areaInfo is assigned only after both.
    /// </summary>
    private void CreateArea(int _areaID)
    {
        Debug.Log("CreateArea: "  + _areaID);
        SpaceBattleMapArea info = SpaceBattleMapArea.New(_areaID, instanceArea);
        info.Load();
        areaInfo = info;
    }

    /// <summary>
    /// Creates one player per entry in BattleMapData.battleUserDatas, identified by open_user_id,
    /// and loads each one right away.
    /// </summary>
    private void CreatePlayers()
    {
        for(int i = 0; i < BattleMapData.Instance.battleUserDatas.Length; i++)
        {
            SpaceBattleMapPlayer player = SpaceBattleMapPlayer.New(BattleMapData.Instance.battleUserDatas[i].open_user_id, instancePlayer);
            player.Load();
            listPlayer.Add(player);
        }
    }
    #endregion
}
