/*
 * Singleton that hands its scene-assigned parent transform and its prefab set to callers through
 * static properties. Its Unity lifecycle hooks are all empty.
 */
using UnityEngine;

public class Space2DBattleMap : Singleton<Space2DBattleMap>
{
    public Transform instances;
    public Space2DBattleMapPrefabs instancePrefabs;

    [System.Serializable]
    public class Space2DBattleMapPrefabs
    {
        public GameObject o_lvText;
    }

    public static Transform transformInstances { get { return Instance.instances; } }
    public static Space2DBattleMapPrefabs prefabs { get { return Instance.instancePrefabs ; } }

    #region Mono
    void Awake() {}
    void Start() {}
    void Update() {}
    #endregion
}
