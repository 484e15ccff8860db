/*
 * Passes the serialized language name, which defaults to Japanese, to Lua by putting it in the
 * runtime table at registration.
 */
using UnityEngine;

public class LuaCompoTutoGeneral : LuaComponent
{
	#region Serialize
	
	[Header("Lua Variables")]
	public string uv_language = SystemLanguage.Japanese.ToString();
	
	#endregion // Serialize
	
	#region LuaComponent functions
	
	public override void RegistComponent()
	{
		base.RegistComponent();
		
		// 初期化の辞書に登録
		runtime["uv_language"] = uv_language;
	}
	
	public override void ResetComponent()
	{
		base.ResetComponent();
		
	}
	
	
	#endregion // LuaComponent functions
}
