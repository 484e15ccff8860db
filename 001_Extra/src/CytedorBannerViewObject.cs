/*
 * Wraps an Android Java banner plugin object. Init stores the message callback, creates the Java
 * object by class name and maps the position enum to 1, 2 or 3, with unmatched values also giving
 * 3. It then passes this GameObject's name to the plugin. Most other methods forward one call to
 * the Java object and return at once if Init has not run. Messages from the native side arrive in
 * CallFromCytedorBannerDelegate, which hands them to the stored callback. OnDestroy tells the
 * plugin to destroy itself.
 */
using UnityEngine;
using System;


public class CytedorBannerViewObject : MonoBehaviour
{
	
	private Action<string>  callback;
	private AndroidJavaObject webView;
	private bool mIsKeyboardVisible;

	private static string JAVA_CLASS_NAME = "bannerdemo.cytedor.net.eballbannerlib.CytedorBannerPlugin";

	public void SetKeyboardVisible(string pIsVisible)
	{
		// Only the exact string "true" sets the flag. Any other value, including "True", clears
		// it.
		mIsKeyboardVisible = pIsVisible == "true";
	}

	public bool IsKeyboardVisible
	{
		get 
		{ 
			return mIsKeyboardVisible; 
		}
	}

    /**
     * @param cb The callback will be called when a message has been sent from the native banner.
     * @param position The position of the banner on the screen.
     */
    public void Init (Action<string> cb,
                      CytedorBannerPosition position,
                      string optionalPropertiesType)
	{
		callback = cb;
		webView = new AndroidJavaObject(JAVA_CLASS_NAME);
		int pos; 
		switch (position) 
		{
	    	case CytedorBannerPosition.CytedorBannerPositionHeader : 
	    		pos = 1; 
	    		break;
		case CytedorBannerPosition.CytedorBannerPositionFooter : 
    			pos = 2; 
    			break;
		case CytedorBannerPosition.CytedorBannerPositionFree : 
			pos = 3; 
			break;
        default:
            pos = 3;
            break;
		}	
        webView.Call ("Init", gameObject.name, pos, optionalPropertiesType);
	}


    public void OnDestroy(){
        // OnDestroy also runs when Init was never called, so a null webView is skipped here.
        if (this.webView == null) { return; }
        webView.Call ("Destroy");
    }

    #region ENCAPSULATE EBALLBANNER NATIVE INTERFACES

    public void SetCenterPositionWithScale (Vector2 center, Vector2 scale)
	{
	}
	public void SetMargins (int left, int top, int right, int bottom)
	{
		if (this.webView == null) { return; }
		// Each margin is halved with integer division, so odd values round down. For example, 5
		// becomes 2 and 1 becomes 0.
		this.webView.Call ("SetMargins", left/2, top/2, right/2, bottom/2);
	}
	public void SetVisibility (bool v)
	{
		if (this.webView == null) { return; }
		this.webView.Call ("SetVisibility", v);
	}

	public void IsAdjustAdSize (bool v)
	{
		if (this.webView == null) { return; }
		this.webView.Call ("IsAdjustAdSize", v);
	}

	public void Load ()
	{	
		if (this.webView == null) { return; }
		this.webView.Call ("Load");
	}
	public void Pause ()
	{
		if (this.webView == null) { return; }
		this.webView.Call ("Pause");
	}

	public void Stop ()
	{
		if (this.webView == null) { return; }
		this.webView.Call ("Stop");
	}

	public void Destroy ()
	{
		// Destroying the GameObject makes Unity call OnDestroy, which sends Destroy to the Java
		// object.
		Destroy (gameObject);
	}

	public bool CanDisplayed ()
	{
        if (this.webView == null) { return false;}
        return this.webView.Call<bool> ("canDisplayed");
    }

    public Rect BannerRectSize(){
        throw new System.InvalidOperationException("Test");
    }

    #endregion


    /**
     * This callback only be used in Android.
     */
	public void AdcOnPause ()
	{
		if (this.webView == null) { return; }
		this.webView.Call ("AdcOnPause");
	}

	/**
     * This callback only be used in Android.
     */
	public void AdcOnResume ()
	{
		if (this.webView == null) { return; }
		this.webView.Call ("AdcOnResume");
	}
    
   	public void CallFromCytedorBannerDelegate(string message){
   		callback(message);
   	}
}
