/*
 * Scene singleton whose static properties hand out an Inspector-assigned prefab set (one
 * level-text object) and a parent Transform for spawned instances.
 */
using UnityEngine;

public class Space2DWorld : Singleton<Space2DWorld>
{
	[System.Serializable]
	public class Space2DWorldPrefabs
	{
		public GameObject o_lvText;
	}
	
	public static Transform transformInstances
	{
		get{ return Instance.instances; }
	}
	
	public static Space2DWorldPrefabs prefabs
	{
		get{ return Instance.instancePrefabs; }
	}
	
	public Space2DWorldPrefabs instancePrefabs;
	
	public Transform instances;


	void Awake() {}
	void Start() {}
	void Update() {}
}
