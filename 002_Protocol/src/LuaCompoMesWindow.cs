/*
 * A message window driven by Lua. Each ua_ method starts a window or text action only when
 * AddAsync accepts its name, and the matching cb_ method calls RemoveAsync with that same name,
 * which pairs start and completion. ub_touch sets isBlocking and cb_touch clears it. The count of
 * written messages is sent to the runtime when the component registers and is zeroed on reset.
 */
using UnityEngine;
using UnityEngine.UI;


//-----------------------------------------------------------------------------------
//
//-----------------------------------------------------------------------------------
public class LuaCompoMesWindow : LuaComponent
{
	[Header("Component Objects")]
	public PopupWindow 		window;
	public Extra.UI.TextTypeWriter 	message;
	public Button			nextButton;
	/// <summary>
	/// This goes up by one for each accepted write. The runtime gets the int value at registration,
	/// so later increments are not written there by this class.
	/// </summary>
	public int            uv_message_count;


	//---------------------------------------------------------------------
	// Call Lua functions
	private string	str_ub_touch				= "ub_touch";
	private string	str_ua_write_message		= "ua_write_message";
	private string	str_ua_erase_message	 	= "ua_erase_message";
	private string	str_ua_open_window			= "ua_open_window";
	private string	str_ua_close_window		 = "ua_close_window";

	//---------------------------------------------------------------------
	public override void RegistComponent()
	{
		base.RegistComponent();

        runtime["uv_message_count"] = uv_message_count;
	}

	//---------------------------------------------------------------------
	public override void ResetComponent()
	{
		base.ResetComponent();

		// Reset closes the window at once, clears the text, hides the next button and zeroes the
		// count.
		window.CloseQuick();
		message.Write( string.Empty );
		nextButton.gameObject.SetActive(false);
        uv_message_count = 0;
	}

    //---------------------------------------------------------------------
    public void ub_touch()
    {
        VerboseFuncName(str_ub_touch);

        // cb_touch is the only place here that clears this flag.
        isBlocking = true;
    }
	public void cb_touch()
	{
		isBlocking = false;
	}

    //---------------------------------------------------------------------
    public void ua_write_message( string _message )
	{
		VerboseFuncName( str_ua_write_message, _message );

		// If AddAsync rejects the name, nothing is written and the count stays the same.
		if( AddAsync( str_ua_write_message ) ){
			message.Write( _message );
            uv_message_count++;
		}
	}
	public void cb_write_message()
	{
		// The key must be the same string given to AddAsync, so each pending write is released by
		// its own callback.
		RemoveAsync( str_ua_write_message );
	}

    //---------------------------------------------------------------------
    public void ua_erase_message()
	{
		VerboseFuncName( str_ua_erase_message );

		if( AddAsync( str_ua_erase_message ) ){
			message.Erase();
		}
	}
	public void cb_erase_message()
	{
		RemoveAsync( str_ua_erase_message );
	}

	//---------------------------------------------------------------------
	public void ua_open_window()
	{
		VerboseFuncName( str_ua_open_window );

		if( AddAsync( str_ua_open_window ) ){
			window.Open();
		}
	}
	public void cb_open_window()
	{
		RemoveAsync( str_ua_open_window );
	}

    //---------------------------------------------------------------------
    public void ua_close_window()
	{
		VerboseFuncName( str_ua_close_window );

		if( AddAsync( str_ua_close_window ) ){
			window.Close();
		}
	}
	public void cb_close_window()
	{
		RemoveAsync( str_ua_close_window );
	}


}
