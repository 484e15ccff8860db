/*
 * Lets a Lua tutorial script dim the screen, cut an animated spotlight at a point, show a pointing
 * arrow and wait for a given button or collider to be clicked. The ua_ methods register their name
 * with AddAsync and start a backdrop animation, and the matching cb_ method removes the name. The
 * ub_ methods set isBlocking, which a coroutine or a click callback clears later. The uf_ methods
 * act at once. The spotlight's target size is shared between focus and defocus through the
 * var_spot fields.
 */
using UnityEngine;
using System.Collections;

public class LuaCompoTutoBackdrop : LuaComponent
{
	#region Serialize
	
	[Header("Widgets")]
	public PopupBackdrop backdrop;
	public Extra.UI.ImageSlicedCenter focusSpot;
	public GameObject arrow;
	public GameObject arrowOffset;
	
	#endregion // Serialize
	
	#region Variables
	
	/// <summary>
	/// These hold the target size from the last ub_focus_spot; the defocus coroutine shrinks from
	/// these values.
	/// </summary>
	private float var_spot_width;
	private float var_spot_height;
	private UnityEngine.UI.Button var_wait_onclick_button;
	private Extra.UI.ColliderButtonEvent var_wait_onclick_collider;
	
	#endregion // Variables

	#region Asynchronous names
	
	private string str_ua_open_backdrop = "ua_open_backdrop";
	private string str_ua_close_backdrop = "ua_close_backdrop";
	private string str_ub_focus_spot = "ub_focus_spot";
	private string str_ub_defocus_spot = "ub_defocus_spot";
	private string str_ub_wait_onclick_button = "ub_wait_onclick_button";
	private string str_ub_wait_onclick_collider = "ub_wait_onclick_collider";
	private string str_uf_show_arrow = "uf_show_arrow";
	private string str_uf_hide_arrow = "uf_hide_arrow";
	
	#endregion // Asynchronous names
	
	#region LuaComponent functions
	
	public override void RegistComponent()
	{
		base.RegistComponent();
	}

	public override void ResetComponent()
	{
		base.ResetComponent();
		
		backdrop.Initialize();
		arrow.SetActive(false);
	}
	
	#endregion // LuaComponent functions
	
	#region Callback functions
	
	public void ua_open_backdrop()
	{
		VerboseFuncName(str_ua_open_backdrop);
		
		// The backdrop opens only if AddAsync accepts the name.
		if (AddAsync(str_ua_open_backdrop))
		{
			backdrop.Open();
		}
	}

	public void cb_open_backdrop()
	{
		RemoveAsync(str_ua_open_backdrop);
	}

	public void ua_close_backdrop()
	{
		VerboseFuncName(str_ua_close_backdrop);
		
		if (AddAsync(str_ua_close_backdrop))
		{
			backdrop.Close();
		}
	}

	public void cb_close_backdrop()
	{
		RemoveAsync(str_ua_close_backdrop);
	}

	public void ub_focus_spot(float _cx, float _cy, float _w, float _h)
	{
		VerboseFuncName(str_ub_focus_spot);
		
		focusSpot.raycastCenter = true;
		focusSpot.centerX = _cx;
		focusSpot.centerY = _cy;
		// The size starts at zero so that the coroutine grows the spot from nothing to _w by _h.
		focusSpot.width = 0.0f;
		focusSpot.height = 0.0f;
		var_spot_width = _w;
		var_spot_height = _h;
		isBlocking = true;

		// Each call starts a new coroutine by name, so two quick calls run two animations that
		// write the same width and height.
		StartCoroutine("cb_focus_spot");
	}
	IEnumerator cb_focus_spot()
	{
		float _timer = 0.0f;
		while (_timer < 1.0f)
		{
			// At twice the frame time the timer reaches 1 in 0.5 s. The clamp makes the last step
			// exactly 1, so the final frame uses the full eased value and the loop ends.
			_timer = Mathf.Clamp01(_timer + Time.deltaTime * 2.0f);
			
			float _scale = Extra.UI.Easing.EasingFromType(_timer, Extra.UI.Easing.Type.EaseOutElastic);
			focusSpot.width = _scale * var_spot_width;
			focusSpot.height = _scale * var_spot_height;
			
			yield return null;
		}
		
		isBlocking = false;
	}
	
	public void ub_defocus_spot()
	{
		VerboseFuncName(str_ub_defocus_spot);
		
		focusSpot.raycastCenter = true;
		isBlocking = true;

		StartCoroutine("cb_defocus_spot");
	}
	IEnumerator cb_defocus_spot()
	{
		float _timer = 0.0f;
		while (_timer < 1.0f)
		{
			// This takes 0.2 s at five times the frame time.
			_timer = Mathf.Clamp01(_timer + Time.deltaTime * 5.0f);
			
			float _scale = 1.0f - Extra.UI.Easing.EasingFromType(_timer, Extra.UI.Easing.Type.EaseInCubic);
			// Below 0.1 the scale snaps to zero, so the hole closes fully before the curve reaches
			// its end.
			if (_scale < 0.1f)
			{
				_scale = 0.0f;
			}
			focusSpot.width = _scale * var_spot_width;
			focusSpot.height = _scale * var_spot_height;
			
			yield return null;
		}
		
		isBlocking = false;
	}
	
	public void uf_show_arrow(float _x, float _y, float _offset, float _rot)
	{
		VerboseFuncName(str_uf_show_arrow);
		
		arrow.SetActive(true);
		// The arrow is placed at (_x, _y) and turned _rot degrees about z; _offset moves
		// arrowOffset along its own local y.
		arrow.transform.localPosition = new Vector3(_x, _y, 0.0f);
		arrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _rot);
		arrowOffset.transform.localPosition = new Vector3(0.0f, _offset, 0.0f);
	}
	
	public void uf_hide_arrow()
	{
		VerboseFuncName(str_uf_hide_arrow);
		
		arrow.SetActive(false);
	}
	
	public void ub_wait_onclick_button(string _hierarchy)
	{
		VerboseFuncName(str_ub_wait_onclick_button);
		
		// raycastCenter is turned off while waiting for the click; cb_wait_onclick_button turns it
		// back on.
		focusSpot.raycastCenter = false;
		// If nothing is found, or the object has no Button, only a warning is logged and
		// isBlocking stays unchanged, so the script does not wait.
		GameObject onClickTarget = GameObject.Find(_hierarchy);
		if (onClickTarget != null)
		{
			var_wait_onclick_button = onClickTarget.GetComponent<UnityEngine.UI.Button>();
			if (var_wait_onclick_button != null)
			{
				var_wait_onclick_button.onClick.AddListener(cb_wait_onclick_button);
				isBlocking = true;
			}
			else
			{
				Debug.LogWarning(str_ub_wait_onclick_button + "("+ _hierarchy +") : not attach Button component");
			}
		}
		else
		{
			Debug.LogWarning(str_ub_wait_onclick_button + "("+ _hierarchy +") : not found in hierarchy");
		}
	}
	public void cb_wait_onclick_button()
	{
		// The listener is removed so that one click ends one wait.
		var_wait_onclick_button.onClick.RemoveListener(cb_wait_onclick_button);
		var_wait_onclick_button = null;
		isBlocking = false;
		
		focusSpot.raycastCenter = true;
	}

	
	public void ub_wait_onclick_collider(string _hierarchy)
	{
		VerboseFuncName(str_ub_wait_onclick_collider);
		
		focusSpot.raycastCenter = false;
		GameObject onClickTarget = GameObject.Find(_hierarchy);
		if (onClickTarget != null)
		{
			var_wait_onclick_collider = onClickTarget.GetComponent<Extra.UI.ColliderButtonEvent>();
			if (var_wait_onclick_collider != null)
			{
				var_wait_onclick_collider.onClick.AddListener(cb_wait_onclick_collider);
				isBlocking = true;
			}
			else
			{
				Debug.LogWarning(str_ub_wait_onclick_collider + "("+ _hierarchy +") : not attach ColliderButtonEvent component");
			}
		}
		else
		{
			Debug.LogWarning(str_ub_wait_onclick_collider + "("+ _hierarchy +") : not found in hierarchy : "+ _hierarchy);
		}
	}
	public void cb_wait_onclick_collider()
	{
		var_wait_onclick_collider.onClick.RemoveListener(cb_wait_onclick_collider);
		var_wait_onclick_collider = null;
		isBlocking = false;
	}
	
	#endregion // Callback functions
}
