/*
 * Scene singleton that owns the world objects. Its static properties hand out the
 * Inspector-assigned scene, prefabs, view camera and the dictionary of worlds. Worlds are built by
 * ID under the instances Transform the first time they are needed and are then kept, so a world
 * visited again is refreshed rather than rebuilt. f_ChangeWorld is the entry point: it sets the
 * current world and places it on an area.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceWorld : Singleton<SpaceWorld>
{
	[System.Serializable]
	public class SpaceWorldPrefabs
	{
		[Header("Objects")] 
		public GameObject o_world;
		public GameObject o_area;
		public GameObject o_stage;
		public GameObject o_chara;
		public GameObject o_maruneko;

		[Header("Effects")] 
		public GameObject[] o_missionAttacks;
	}

	private Dictionary<int,SpaceWorldWorld> dicWorldInfo = new Dictionary<int, SpaceWorldWorld>();

	private int currentWorld = -1;

	public SceneWorld sceneWorld;
	
	public SpaceWorldPrefabs instancePrefabs;
	
	public SpaceWorldViewCamera viewCamera;
	
	public Transform instances;
	
	public static SceneWorld scene
	{
		get{ return Instance.sceneWorld; }
	}
	
	public static SpaceWorldPrefabs prefabs
	{
		get{ return Instance.instancePrefabs; }
	}
	
	public static SpaceWorldViewCamera view
	{
		get{ return Instance.viewCamera; }
	}

	public static int currentWorldID
	{
		get{ return Instance.currentWorld; }
	}

	public static Dictionary<int,SpaceWorldWorld> dicWorld
	{
		get{ return Instance.dicWorldInfo; }
	}
	
	void Awake ()
	{
		
	}
	
	void Start ()
	{
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// For the same world, its areas are refreshed and f_MoveArea then either slides to a
	/// neighbouring area or warps with a fade to a farther one. For another world, the world is
	/// reused or created and warped to without a fade, and the world left behind stays in the
	/// dictionary.
	/// </summary>
	public static void f_ChangeWorld(int _worldID, int _areaID)
	{
		if (Instance.currentWorld == _worldID) {
			Instance.f_RefreshWorld(_worldID);
			f_GetWorld(_worldID).f_MoveArea(_areaID);
		} else {
			Instance.currentWorld = _worldID;
			SpaceWorldWorld _world = f_GetWorld (_worldID);
			if (_world != null) {
				Instance.f_RefreshWorld(_worldID);
			} else {
				_world = Instance.f_CreateWorld(_worldID);
			}
			_world.f_WarpArea(_areaID, false);
		}
	}

	public static SpaceWorldWorld f_GetWorld(int _worldID)
	{
		SpaceWorldWorld _result = null;
		if (dicWorld != null) {
			dicWorld.TryGetValue (_worldID, out _result);
		}
		return _result;
	}

	public static SpaceWorldWorld f_GetCurrentWorld()
	{
		return f_GetWorld (currentWorldID);
	}
	
	public static void f_RefreshStage(int _stageID)
	{
		// Stage IDs carry the world in their millions; for example, stage 2003005 / 1000000 gives
		// world 2.
		int _worldID = _stageID / 1000000;
		Instance.f_RefreshWorld(_worldID);
	}

	private SpaceWorldWorld f_CreateWorld(int _worldID)
	{
		SpaceWorldWorld _world = SpaceWorldWorld.f_New (_worldID, instances);
		dicWorld.Add (_worldID, _world);
		return _world;
	}

	private void f_RefreshWorld(int _worldID)
	{
		SpaceWorldWorld _world = f_GetWorld (_worldID);
		_world.f_RefreshWorld ();
	}
}
