/*
 * Holds a single background tile of an area. New places it on x in steps of areaWidth, centred on
 * the middle index. Load requests an area prefab through AssetLoader and instantiates it as a
 * child when the callback arrives. Unload destroys that child. isLoading stays true until a model
 * exists, so it also stays true after Unload or when the asset was not found.
 */
using System.Linq;
using UnityEngine;

public class SpaceBattleMapAreaBG : MonoBehaviour
{
    #region 
    private const float areaWidth = 7.2f;
    #endregion
    #region 
    private const string path = "World/Areas/Area{0}.prefab";
    #endregion

    #region 勑幤
    public int areaMapID { get; private set; }
    public int areaMapIndex { get; private set; }
    public bool isLoading { get {return (resourceBG == null);}}
    #endregion
    #region 撪梕
    private GameObject resourceBG;
    /// <summary>
    /// Model IDs that are loaded as they are. Any other area map ID is swapped for a random entry
    /// from this list.
    /// </summary>
    private int[] enableLoadModelIDs = new int[]
    {
        101001, 101002, 101003, 101004,
    };
    #endregion

    #region Mono
    void Awake() {}
    void Start() {}
    void Update() {}
    #endregion

    #region Instance
    public static SpaceBattleMapAreaBG New(int _areaMapID, int _index, float _centerIndex, Transform _parent)
    {
        GameObject o = (GameObject)GameObject.Instantiate(SpaceBattleMap.prefabs.o_areaBG);
        o.transform.SetParent(_parent);
        // map_index is treated as starting at 1. With three tiles (centre index 1), indices 1, 2
        // and 3 land at 7.2 × (1 - 1 - 1) = -7.2, 0 and 7.2.
        o.transform.localPosition = new Vector3(areaWidth * (_index - 1 - _centerIndex), 0f, 0f);
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.name = _areaMapID.ToString();
        SpaceBattleMapAreaBG bg = o.GetComponent<SpaceBattleMapAreaBG>();
        bg.areaMapID = _areaMapID;
        bg.areaMapIndex = _index;
        return bg;
    }
    #endregion
    #region Externel Func
    public void Load()
    {
        LoadBG();
    }

    public void Unload()
    {
        UnloadBG();
    }

    private void LoadBG()
    {
        if(resourceBG != null)
        {
            return;
        }
        int modelID = areaMapID;
        // Because the pick is random, an unlisted area map ID can show a different model each time
        // it is loaded.
        if (enableLoadModelIDs.Contains(areaMapID) == false)
        {
            modelID = enableLoadModelIDs[UnityEngine.Random.Range(0, enableLoadModelIDs.Length)];
            Debug.Log("Replace Model ID:" + modelID);
        }
        string _resourceName = string.Format(path, modelID);
        AssetLoader.f_Load(_resourceName, (UnityEngine.Object _object) =>
            {
                // On failure resourceBG stays null, so isLoading keeps reporting true.
                if (_object != null) { resourceBG = InstantiateModel(_object); }
                else { Debug.LogWarning("Resource Not Found! resourceName:" + _resourceName); }
            }, typeof(GameObject));
    }

    private void UnloadBG()
    {
        if (resourceBG != null)
        {
            Destroy(resourceBG.gameObject);
            resourceBG = null;
        }
    }

    private GameObject InstantiateModel(UnityEngine.Object _object)
    {
        GameObject o = (GameObject)GameObject.Instantiate(_object);
        o.transform.SetParent(transform);
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.name = areaMapID.ToString();
        o.SetActive(true);
        return o;
    }
    #endregion
}
