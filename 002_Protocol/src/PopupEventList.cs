/*
 * Popup listing current events, each with a banner. Open resets listEventID and asks GameData for
 * the events. The callback records their ids and starts an asset load for each event that has no
 * cached banner, counting pending loads in loadRequest. WaitLoad creates one scroll element per id
 * once that count is back to zero. Loaded banners are instantiated inactive under bannerInstances
 * and kept by event id, so f_GetRawImage can hand them out later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
using MiniJSON;

public class PopupEventList : PopupBase
{
    /// <summary>
    /// {0} is filled with the event id; e.g. 7 gives "Event/EventBanner7.prefab".
    /// </summary>
    private const string pathBanner = "Event/EventBanner{0}.prefab";

    #region Inspector Members
    [Header("Widgets")]
    public PopupWindow window;
    public Extra.UI.ItemScrollView scrollView;
    public ElementEventList eventList;
    public Transform bannerInstances;

    #endregion

    #region Local Members
    int loadRequest;
    Dictionary<int, RawImage> dicBanner = new Dictionary<int, RawImage>();
    #endregion

    #region Properties
    public List<int> listEventID { get; private set; }
    #endregion

    private void Awake()
    {
        // Cleared only in Awake, so banners loaded on one Open stay cached for later opens.
        ClearBanner();
    }

    public RawImage f_GetRawImage(int _eventID)
    {
        RawImage _banner = null;
        if (dicBanner != null)
        {
            dicBanner.TryGetValue(_eventID, out _banner);
        }
        return _banner;
    }

    /// <summary>
    /// Open this instance.
    /// </summary>
    public override void Open()
    {
        base.Open();

        window.Open();

        GeneralRoot.hud.UpsideButtons(false);


        listEventID = new List<int>();

        GameData.GetEventList(Callback_EventList);
    }

    /// <summary>
    /// Close the specified _quick.
    /// </summary>
    /// <param name="_quick">If set to <c>true</c> _quick.</param>
    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        window.Close(_quick);
    }

    /// <summary>
    /// Lefts the button listener.
    /// </summary>
    public override void LeftButtonListener()
    {
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// Centers the button listener.
    /// </summary>
    public override void CenterButtonListener()
    {
    }

    /// <summary>
    /// Rights the button listener.
    /// </summary>
    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }

    #region Callback
    void Callback_EventList(List<GameData.EventInfo> _listEvent)
    {
        listEventID = new List<int>();

        for (int _i = 0; _i < _listEvent.Count; _i++)
        {
            GameData.EventInfo _eventInfo = _listEvent[_i];
            listEventID.Add(_eventInfo.event_id);

            LoadAsset(_eventInfo.event_id);
        }

        // When no load was needed, loadRequest is already zero, and the elements are created
        // before the first yield.
        StartCoroutine("WaitLoad");
    }

    IEnumerator WaitLoad()
    {
        while (loadRequest != 0)
        {
            yield return new WaitForEndOfFrame();
        }

        scrollView.CreateElements(listEventID.Count);

        GeneralRoot.hud.UpsideButtons(true);
    }
    #endregion

    void ClearBanner()
    {
        dicBanner = new Dictionary<int, RawImage>();
        foreach (Transform _trans in bannerInstances.transform)
        {
            Destroy(_trans.gameObject);
        }
    }

    void LoadAsset(int _eventID)
    {
        var _banner = f_GetRawImage(_eventID);
        if(_banner == null)
        {
            string _resourceName = string.Format(pathBanner, _eventID);
            // Raised before the request and lowered in the callback whether or not the asset was
            // found, so a missing banner still lets WaitLoad finish.
            loadRequest += 1;
            AssetLoader.f_Load(_resourceName, delegate (UnityEngine.Object _object)
            {
                if (_object != null)
                {
                    GameObject _obj = InstantiateObject(_object);
                    RawImage _image = _obj.GetComponent<RawImage>();
                    dicBanner[_eventID] = _image;
                }
                else
                {
                    Debug.LogWarning("Resource Not Found! resourceName:" + _resourceName);
                }
                loadRequest -= 1;
            }, typeof(GameObject), AssetLoader.Target.Auto);
        }
    }

	GameObject InstantiateObject(UnityEngine.Object _object)
	{
		GameObject _obj = (GameObject)Instantiate(_object);
		_obj.transform.SetParent(bannerInstances);
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localRotation = Quaternion.identity;
		_obj.transform.localScale = Vector3.one;

		// Unity's "(Clone)" suffix is removed, and the copy is kept inactive under
		// bannerInstances.
		_obj.name = _obj.name.Replace("(Clone)", string.Empty);
		_obj.SetActive(false);
		return _obj;
	}
}
