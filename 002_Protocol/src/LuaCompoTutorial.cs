/*
 * Tutorial effects called from Lua. Each ub_ method sets isBlocking and starts an action, and the
 * end of that action clears the flag. Waiting on a button adds a click listener that removes
 * itself when fired. The spot effects fade the image alpha of focusSpot between 0 and 0.5, or
 * resize it with easing toward the size stored by ub_focus_spot. The coroutines are started by
 * name, so the strings must match the method names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


//-----------------------------------------------------------------------------------
//
//-----------------------------------------------------------------------------------
public class LuaCompoTutorial : LuaComponent
{
	[Header("Component Objects")]
	public Extra.UI.ImageSlicedCenter	focusSpot;

	//---------------------------------------------------------------------
	// Lua Variables
	Button		var_wait_onclick_button = null;
	/// <summary>
	/// The target size stored by ub_focus_spot; focus grows toward it and defocus shrinks from it.
	/// </summary>
	float		var_spot_width			= 0;
	float		var_spot_height			= 0;

	//---------------------------------------------------------------------
	// Call Lua functions
	private string	str_ub_wait_onclick_button	= "ub_wait_onclick_button";
	private string	str_ub_focus_spot			= "ub_focus_spot";
	private string	str_ub_defocus_spot		 	= "ub_defocus_spot";
	private string	str_ub_open_spot			= "ub_open_spot";
	private string	str_ub_close_spot		 	= "ub_close_spot";


	//---------------------------------------------------------------------
	public override void RegistComponent()
	{
		base.RegistComponent();
	}
	public override void ResetComponent()
	{
		base.ResetComponent();

		focusSpot.gameObject.SetActive( false );
	}


	//---------------------------------------------------------------------
	// _hierarchy : ヒエラルキーのフルパスです
	public void ub_wait_onclick_button( string _hierarchy )
	{
		VerboseFuncName( str_ub_wait_onclick_button );

		// The argument is a full hierarchy path. If no object is found or it has no Button, only a
		// warning is logged and isBlocking is not set, so the script goes on without waiting.
		GameObject	o_button = GameObject.Find( _hierarchy );

		if( o_button != null ){
			var_wait_onclick_button = o_button.GetComponent<Button>();

			if( var_wait_onclick_button != null ){
				var_wait_onclick_button.onClick.AddListener( cb_wait_onclick_button );
				isBlocking = true;
			}
			else{
				Debug.LogWarning( str_ub_wait_onclick_button + "(" + _hierarchy + ") : not attach Button component" );
			}
		}
		else{
			Debug.LogWarning( str_ub_wait_onclick_button + "(" + _hierarchy + ") : not found in hierarchy" );
		}
	}
	public void cb_wait_onclick_button()
	{
		// ボタンのイベント登録を解除
		var_wait_onclick_button.onClick.RemoveListener( cb_wait_onclick_button );
		// The field is cleared once the listener is removed, so the next wait starts fresh.
		var_wait_onclick_button = null;

		isBlocking = false;
	}

	//---------------------------------------------------------------------
	public void ub_open_spot()
	{
		VerboseFuncName( str_ub_open_spot );

		isBlocking = true;

		StartCoroutine( "cb_open_spot" );
	}
	private IEnumerator cb_open_spot()
	{
		focusSpot.gameObject.SetActive( true );

		Color color = focusSpot.image.color;
		// Alpha always starts from 0 and rises by 1 per second; the clamp at 0.5 ends the loop
		// after about half a second.
		color.a = 0;
		
		while( color.a < 0.5f ){
			color.a = Mathf.Clamp( color.a + Time.deltaTime , 0, 0.5f );
			focusSpot.image.color = color;
			yield return null;
		}

		isBlocking = false;

		yield break;
	}

	//---------------------------------------------------------------------
	public void ub_close_spot()
	{
		VerboseFuncName( str_ub_close_spot );

		isBlocking = true;

		StartCoroutine( "cb_close_spot" );
	}
	private IEnumerator cb_close_spot()
	{
		Color color = focusSpot.image.color;
		// The fade starts at 0.5 whatever the current alpha is, and the object is hidden once
		// alpha reaches 0.
		color.a = 0.5f;
		
		while( color.a > 0 ){
			color.a = Mathf.Clamp( color.a - Time.deltaTime , 0, 0.5f );
			focusSpot.image.color = color;
			yield return null;
		}

		focusSpot.gameObject.SetActive( false );

		isBlocking = false;

		yield break;
	}

	//---------------------------------------------------------------------
	public void ub_focus_spot( float _cx, float _cy, float _w, float _h )
	{
		VerboseFuncName( str_ub_focus_spot );

		focusSpot.centerX	= _cx;
		focusSpot.centerY	= _cy;
		// The size starts at zero, so the growth always begins from nothing.
		focusSpot.width		= 0;
		focusSpot.height	= 0;
		var_spot_width		= _w;
		var_spot_height		= _h;

		isBlocking = true;

		StartCoroutine( "cb_focus_spot" );
	}
	private IEnumerator cb_focus_spot()
	{
		float	timer = 0;
		while ( timer < 1.0f )
		{
			// The doubled delta makes timer reach 1 in about 0.5 s; at 60 fps each step is about
			// 0.033, which is roughly 30 frames, and Clamp01 stops it at exactly 1.
			timer = Mathf.Clamp01( timer + Time.deltaTime*2.0f );

			float scale = Extra.UI.Easing.EasingFromType(
				timer,
				Extra.UI.Easing.Type.EaseOutElastic);

			focusSpot.width		= scale * var_spot_width;
			focusSpot.height	= scale * var_spot_height;
			yield return null;
		}

		isBlocking = false;

		yield break;
	}

	//---------------------------------------------------------------------
	public void ub_defocus_spot()
	{
		VerboseFuncName( str_ub_defocus_spot );

		isBlocking = true;

		StartCoroutine( "cb_defocus_spot" );
	}
	private IEnumerator cb_defocus_spot()
	{
		float	timer = 0;
		while ( timer < 1.0f )
		{
			// A factor of 5 makes the shrink take about 0.2 s.
			timer = Mathf.Clamp01( timer + Time.deltaTime*5.0f );

			float scale = 1.0f - Extra.UI.Easing.EasingFromType(
				timer,
				Extra.UI.Easing.Type.EaseInBack);

			// Any scale below 0.1, negative values included, becomes 0. The spot ends at zero size
			// but stays active.
			if( scale < 0.1f ){
				scale = 0.0f;
			}

			focusSpot.width		= scale * var_spot_width;
			focusSpot.height	= scale * var_spot_height;
			yield return null;
		}

		isBlocking = false;

		yield break;
	}
}
