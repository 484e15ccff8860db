/*
 * Loads a field prefab under this object, attaches its nested prefabs, and then indexes every
 * ShootingObject beneath it by model_id as templates. It also tracks spawned instances by instance
 * id and keeps counters for each group. Loading is a chain of callbacks: Initialize starts the
 * asset load, f_OnLoadMatoneko instantiates the prefab and attaches prefabs, f_OnLoadProps
 * attaches the Props child, and f_OnLoadEnd fills objects and clears initializing, which Awake
 * set. Callers must wait for initializing to turn false before GetObject can find anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShootingObjectManager : MonoBehaviour
{
    /// <summary>
    /// Counters for one group. total counts every AddGroupCount call, count is the members
    /// currently registered, and dead is those recorded by AddGroupDead. bonus turns true once
    /// count exceeds one and is never cleared here.
    /// </summary>
    [Serializable]
    public class GroupData
    {
        public int total;
        public int count;
        public int dead;
        public bool bonus;
    }

    /// <summary>
    /// Templates keyed by model_id and filled in f_OnLoadEnd; when two children share an id, the
    /// first one found wins.
    /// </summary>
    public Dictionary<int, ShootingObject> objects { get; private set; }
    /// <summary>
    /// Spawned objects keyed by instance id, maintained only through AddInstance and
    /// RemoveInstance.
    /// </summary>
    public Dictionary<int, ShootingObject> instances { get; private set; }
    public Dictionary<int, GroupData> groupData { get; private set; }
    /// <summary>
    /// True from Awake until f_OnLoadEnd finishes indexing.
    /// </summary>
    public bool initializing { get; private set; }

    /// <summary>
    /// Number of field prefabs instantiated so far; attaching starts once it reaches loadCountMax,
    /// which Initialize sets to 1.
    /// </summary>
    private int loadCount;
    private int loadCountMax;

    private bool update = true;
    /// <summary>
    /// Setting it also enables or disables the animator of each registered instance; the getter
    /// only reports the last value set.
    /// </summary>
    public bool updateFlag
    {
        get { return update; }
        set
        {
            update = value;
            foreach (var pair in instances) { pair.Value.SetAnimatorEnabled(value); }
        }
    }

    /// <summary>
    /// Replaces all three dictionaries, so any earlier instances and groups are dropped.
    /// </summary>
    public void Initialize(int _fieldID)
    {
        objects = new Dictionary<int, ShootingObject>();
        instances = new Dictionary<int, ShootingObject>();
        groupData = new Dictionary<int, GroupData>();

        loadCountMax = 1;
        loadCount = 0;

        if (_fieldID > 0)
        {
            // The load finishes later; its callback continues the chain in f_OnLoadMatoneko.
            AssetLoader.f_Load("Shooting/Fields/Field" + _fieldID + ".prefab", (_obj) => { f_OnLoadMatoneko((GameObject)_obj); }, typeof(GameObject));
        }
        else
        {
            // With no field to load, the children already present are indexed straight away.
            f_OnLoadEnd(null);
        }
    }
    /// <summary>
    /// Logs an error and returns null for an unknown id instead of throwing.
    /// </summary>
    public ShootingObject GetObject(int _modelID)
    {
        if (objects.ContainsKey(_modelID)) { return objects[_modelID]; }
        Debug.LogError("object model id not found :" + _modelID);
        return null;
    }
    public ShootingObject GetInstance(int _instance_id)
    {
        if (instances.ContainsKey(_instance_id)) { return instances[_instance_id]; }
        Debug.LogError("object instance id not found :" + _instance_id);
        return null;
    }
    /// <summary>
    /// Overwrites any object already stored under the same id.
    /// </summary>
    public void AddInstance(int _instance_id, ShootingObject _so)
    {
        instances[_instance_id] = _so;
    }
    public void RemoveInstance(int _instance_id)
    {
        instances.Remove(_instance_id);
    }
    public GroupData GetGroupData(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return g; }
        Debug.LogError("object group id not found :" + _group_id);
        return null;
    }
    public int GetGroupTotal(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return g.total; }
        Debug.LogError("object group id not found :" + _group_id);
        return 0;
    }
    /// <summary>
    /// Unlike the other getters, this returns 0 silently for an unknown group.
    /// </summary>
    public int GetGroupCount(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return g.count; }
        return 0;
    }
    /// <summary>
    /// Creates the group on first use. Example: three calls give total 3 and count 3, and bonus is
    /// set on the second call, when count reaches 2.
    /// </summary>
    public void AddGroupCount(int _group_id)
    {
        if (!groupData.ContainsKey(_group_id)) { groupData.Add(_group_id, new GroupData()); }
        groupData[_group_id].total++;
        groupData[_group_id].count++;

        if (groupData[_group_id].count > 1) { groupData[_group_id].bonus = true; }
    }
    /// <summary>
    /// Throws KeyNotFoundException for an unknown group. When count reaches zero the whole entry is
    /// removed, so total, dead and bonus are lost and later getters log errors.
    /// </summary>
    public void DecGroupCount(int _group_id)
    {
        groupData[_group_id].count--;
        if (groupData[_group_id].count <= 0) { groupData.Remove(_group_id); }
    }
    public int GetGroupDead(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return g.dead; }
        Debug.LogError("object group id not found :" + _group_id);
        return 0;
    }
    /// <summary>
    /// Throws for an unknown group, including one that DecGroupCount has already removed.
    /// </summary>
    public void AddGroupDead(int _group_id)
    {
        groupData[_group_id].dead++;
    }
    public bool GetGroupBonus(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return g.bonus; }
        Debug.LogError("object group id not found :" + _group_id);
        return false;
    }
    /// <summary>
    /// Example: total 3 with dead 3 gives true. An unknown group also reports true.
    /// </summary>
    public bool CheckGroupDeadAll(int _group_id)
    {
        GroupData g;
        if (groupData.TryGetValue(_group_id, out g)) { return (g.total <= g.dead); }
        Debug.LogError("object group id not found :" + _group_id);
        return true;
    }
    /// <summary>
    /// DeleteGroup with flag 1 removes entries from groupData, so the keys are copied first;
    /// changing a dictionary during its enumeration throws. When _force is false, only group ids
    /// below 10000000 are deleted.
    /// </summary>
    public void DeleteAllGroups(int _flag, float _delay = 0.0f, ShootingChara _shootChara = null, bool _force = true)
    {
        List<int> keyList = new List<int>();

        foreach (int key in groupData.Keys)
        {
            if (_force || key < 10000000)
            {
                keyList.Add(key);
            }

        }

        foreach (int key in keyList)
        {
            DeleteGroup(key, _flag, _delay, _shootChara);
        }
    }
    /// <summary>
    /// Returns how many members were still alive (neither dead nor gone) when the group was hit,
    /// which SceneShooting.UpdateChain logs as the bomb chain.
    /// </summary>
    public int DeleteGroup(int _group_id, int _flag, float _delay = 0.0f, ShootingChara _shootChara = null)
    {
        // Members are gathered before any Suicide call, which keeps the enumeration of instances
        // apart from the kills.
        List<ShootingObject> list = new List<ShootingObject>();
        foreach (var pair in instances)
        {
            if (pair.Value.group_id == _group_id) { list.Add(pair.Value); }
        }
        int alive = 0;
        foreach (ShootingObject so in list)
        {
            if (!so.isDead && !so.isGone) { alive++; }
            // Each member's own deadTimer is added to the shared delay, so the deaths are
            // staggered.
            so.Suicide(_flag, _delay + so.deadTimer, _shootChara);
        }

        // With flag 1, any counter entry still left for the group is dropped and a warning is
        // logged.
        if(_flag == 1)
        {
            if (groupData.ContainsKey(_group_id))
            {
                groupData.Remove(_group_id);
                Debug.LogWarning("delete group group count missmatch");
            }
        }
        return alive;
    }
    /// <summary>
    /// Matches on target_type instead of group_id, and passes the delay unchanged without adding
    /// deadTimer.
    /// </summary>
    public void DeleteType(int _type, int _flag, float _delay = 0.0f, ShootingChara _shootChara = null)
    {
        List<ShootingObject> list = new List<ShootingObject>();
        foreach (var pair in instances)
        {
            if (pair.Value.target_type == _type) { list.Add(pair.Value); }
        }
        foreach (ShootingObject so in list)
        {
            so.Suicide(_flag, _delay, _shootChara);
        }
    }
    public void SetGroupAttributeScore(int _group_id, float _score)
    {
        List<ShootingObject> list = new List<ShootingObject>();
        foreach (var pair in instances)
        {
            if (pair.Value.group_id == _group_id) { list.Add(pair.Value); }
        }
        foreach (ShootingObject so in list)
        {
            so.attributeScore = _score;
        }
    }

    /// <summary>
    /// Instantiates the loaded prefab as a child at the local origin and strips the clone suffix
    /// from its name. Once loadCountMax prefabs are in, it has this object's AttachPrefab attach
    /// and then continues with f_OnLoadProps.
    /// </summary>
    public void f_OnLoadMatoneko(GameObject _o)
    {
        _o = Instantiate(_o) as GameObject;
        _o.name = _o.name.Replace("(Clone)", string.Empty);
        _o.transform.SetParent(transform);
        _o.transform.localScale = Vector3.one;
        _o.transform.localPosition = Vector3.zero;

        loadCount++;

        if (loadCount >= loadCountMax)
        {
            AttachPrefab attach = GetComponent<AttachPrefab>();
            attach.f_Attach();
            attach.f_GetAttachObject(f_OnLoadProps);
        }
    }
    public void f_OnLoadProps(GameObject _o)
    {
        // Needs a child named Props that carries an AttachPrefab.
        AttachPrefab attach = transform.Find("Props").GetComponent<AttachPrefab>();
        attach.f_Attach();
        attach.f_GetAttachObject(f_OnLoadEnd);
    }
    public void f_OnLoadEnd(GameObject _o)
    {
        // The true argument includes inactive children, so disabled templates are indexed too.
        ShootingObject[] _objects = GetComponentsInChildren<ShootingObject>(true);
        foreach (ShootingObject _obj in _objects)
        {
            if (!objects.ContainsKey(_obj.model_id))
            {
                objects[_obj.model_id] = _obj;
                Debug.Log("resources :" + _obj.model_id + " :" + _obj.name);
            }
        }
        initializing = false;
    }

    void Awake()
    {
        initializing = true;
    }
}
