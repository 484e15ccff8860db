/*
 * Keeps a single banner object, creating it only once, and passes load, stop, pause and delete
 * calls to it; until the banner exists these calls do nothing. Load hides the banner, turns a
 * virtual-screen rectangle into margins, and restarts a one-second coroutine that then shows the
 * banner and applies those margins. Awake sets the shared Instance, so Load and Delete need this
 * component to have woken first.
 */
using UnityEngine;
using System;
using System.Collections;

public class CytedorBannerView : MonoBehaviour
{
    //---Refrences---
    static private CytedorBannerView Instance;
    static private CytedorBannerViewObject banner;
    //---Use---
    static private Rect margines;
    static Action<string> ahi;

    //---Unity---
    void Awake()
    {
        Instance = this;
    }
    IEnumerator DelayVisible()
    {
        yield return new WaitForSeconds(1f);
        if (banner != null)
        {
            banner.SetVisibility(true);
            banner.SetMargins((int)margines.xMin, (int)margines.yMin, (int)margines.xMax, (int)margines.yMax);
        }

    }
    //---Public---
    static public void Initialize()
    {
        if (banner != null)
            return;
        banner = new GameObject("CytedorBannerViewObject").AddComponent<CytedorBannerViewObject>();
        banner.Init((string msg) => { }, CytedorBannerPosition.Bottom, "DEFAULT");
    }

    static public void Load(Rect _rect)
    {
        if (banner == null)
            return;
        banner.Load();
        banner.SetVisibility(false);
        margines = CalcMargins(_rect);
        // Stopping before starting keeps only one reveal pending, so repeated Load calls restart
        // the one-second wait instead of stacking reveals.
        Instance.StopCoroutine("DelayVisible");
        Instance.StartCoroutine("DelayVisible");
    }

    static Rect CalcMargins(Rect _rect)
    {
        // xMax and yMax become distances from the right and bottom edges; for example, with width
        // 800 and xMax 700, the right margin is 100 virtual units before scaling.
        _rect.xMax = VirtualScreen.width - _rect.xMax;
        _rect.yMax = VirtualScreen.height - _rect.yMax;
        return new Rect {
            xMin = VirtualScreen.screenSize.xMin + _rect.xMin * VirtualScreen.displayRatio.x,
            yMin = VirtualScreen.screenSize.yMin + _rect.yMin * VirtualScreen.displayRatio.y,

            xMax = VirtualScreen.screenSize.xMin + _rect.xMax * VirtualScreen.displayRatio.x,
            yMax = VirtualScreen.screenSize.yMin + _rect.yMax * VirtualScreen.displayRatio.y,
        };
    }

    static public void Stop()
    {
        if (banner == null)
            return;
        banner.Stop();
    }

    static public void Pause()
    {
        if (banner == null)
            return;
        banner.Pause();
    }

    static public void Delete()
    {
        if (banner == null)
            return;
        Instance.StopCoroutine("DelayVisible");
        banner.Destroy();
        // Clearing the field lets Initialize create a fresh banner and turns the other calls back
        // into no-ops.
        banner = null;
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
        if (banner == null)
            return;
        if (pauseStatus)
        {
            Debug.Log("applicationWillResignActive or onPause");
            banner.AdcOnPause();
        } else {
            Debug.Log("applicationDidBecomeActive or onResume");
            banner.AdcOnResume();
        }
    }
}
