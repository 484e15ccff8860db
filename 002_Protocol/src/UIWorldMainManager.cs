using Extra;
using Extra.UI;
using UnityEngine;


public class UIWorldMainManager : MonoBehaviour{

	public GameObjectList menuList;

    void Awake()
    {
    }

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }

	public void f_Reset()
	{
		// "None" and "World" are entry names in menuList and must match the names set there.
		menuList.Change("None");
	}

	public void f_ChangeWorld(int _worldID)
	{
		menuList.Change("World");
		f_SetParamWorld(_worldID);

    }

    void f_SetParamWorld(int _worldID)
    {
    }
}
