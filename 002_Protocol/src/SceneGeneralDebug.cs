/*
 * A debug bootstrap for starting this scene directly. Awake registers its popup as the root. Start
 * optionally adds the general scenes and sets the HUD, then launches LoadDebug. After a delay,
 * LoadDebug runs login, database import, player data load and payment init in that order, each
 * optional and each awaited to completion. It can then send a message to the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extra;


//--------------------------------------------------------------
public class SceneGeneralDebug : MonoBehaviour
{
	public GeneralDebugPopupRoot popupRoot;

	public bool		sendEndMessage	 = false;
	public bool		initPayment 	 = false;
    public float    loginDelay       = 1.5f;
	public string	endMessageName   = "_EndDebugInitialize";
	public bool		addAllGeneral	 = true;
	public bool		hud			 	 = true;

    //-------------------
    [Header("Debug Login")]
    public bool     login           = true;
    public bool     loadPlayerInfo  = true;
    public bool     loadDB          = true;

    /// <summary>
    /// Holds the masters whose import was started; WaitMasterDBLoading empties it.
    /// </summary>
    private List<MasterDB> listLoadDB = new List<MasterDB>();
    
    //--------------------------------------------------------------
    private void Awake()
	{
		GeneralRoot.popup.Register( popupRoot );
		GeneralRoot.popup.Root( "GeneralDebug" );
	}

	//--------------------------------------------------------------
	private void Start()
	{
		if( addAllGeneral ){
			GeneralRoot.f_AddAllGeneralScene();
		}

		// HUD設定
		GeneralRoot.hud.display = hud;
		if( hud )
		{
			GeneralRoot.hud.DisplayDefault();
		}

        // The delay is floored at 0.1 s; for example a value of 0 becomes 0.1.
        if (loginDelay <= 0.1f)
        {
            loginDelay = 0.1f;
        }

        StartCoroutine(LoadDebug());
    }
	//--------------------------------------------------------------
	private IEnumerator LoadDebug()
	{
        //---
        yield return new WaitForSeconds(loginDelay);

        if ( login )
        {
            // Each step is awaited in turn, so database import starts only after the login
            // callback fires.
            yield return StartCoroutine(Login());
        }

        if ( loadDB )
        {
            yield return StartCoroutine(LoadDB());
        }

        if ( loadPlayerInfo )
        {
            yield return StartCoroutine(LoadData());
        }

        if ( initPayment )
		{
			yield return StartCoroutine( LoadPayment() );
		}

        // SendMessage is sent to sceneMain under the configured name; with the default options
        // Unity logs an error if nothing receives it.
        if (sendEndMessage && !string.IsNullOrEmpty(endMessageName))
        {
            Debug.LogWarning("scene[" + Singleton<SceneSequence>.Instance.sceneMain + "] func[" + endMessageName + "]");
            Singleton<SceneSequence>.Instance.sceneMain.SendMessage(endMessageName);
        }
	}

    //--------------------------------------------------------------
    private IEnumerator Login()
    {
        //---
        bool _wait = true;
        // The callback's arguments are ignored, so the load goes on whether login succeeded or
        // not; if the callback never fires, this waits forever.
        NetworkManager.f_StartLogin((bool _l1, int _l2) => { _wait = false; });
        while (_wait)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    //--------------------------------------------------------------
    private IEnumerator LoadData()
    {
        //---
        bool _wait = true;
        PlayerData.f_LoadLoginData((bool _load) => { _wait = false; });
        while (_wait)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    //--------------------------------------------------------------
    private IEnumerator LoadPayment()
	{
		//---
		bool _wait		= true;
		PaymentManager.f_Initialize((bool _result) => { _wait = false; });
		while( _wait ){
			yield return new WaitForEndOfFrame();
		}
	}

    //-----------------------------------------------------------------
    private IEnumerator LoadDB()
    {
        // The leading slash looks only for a root object named System. If it is missing, nothing
        // is imported and the wait ends at once.
        GameObject _o_general = GameObject.Find("/System/Database");
        if (_o_general != null)
        {
            MasterDB[] _db_array = _o_general.GetComponentsInChildren<MasterDB>();
            foreach (MasterDB _masterDB in _db_array)
            {
                // Only masters marked importOnLogin are imported and tracked.
                if (_masterDB.importOnLogin)
                {
                    _masterDB.Import();
                    listLoadDB.Add(_masterDB);
                }
            }
        }

        yield return StartCoroutine(WaitMasterDBLoading());
    }

    //-----------------------------------------------------------------
    private IEnumerator WaitMasterDBLoading()
    {
        while (listLoadDB.Any())
        {
            // This scans from the end and removes finished entries until it reaches one still
            // loading, then polls again after 0.1 s. For example, with [A,B,C] and B loading, C is
            // removed and the scan stops at B; A is checked only once B is done.
            int _idx = listLoadDB.Count - 1;
            while (_idx >= 0)
            {
                if (listLoadDB[_idx].isLoading)
                {
                    break;
                }

                listLoadDB.RemoveAt(_idx);
                _idx--;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

}
