using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using MoonSharp.Interpreter;

/// <summary>
/// Base of the components a Lua scenario drives. The public methods named ub_ (blocking: the
/// script waits until isBlocking is cleared, usually by the matching cb_), ua_ (asynchronous:
/// AddAsync refuses a repeat until the matching cb_ calls RemoveAsync) and uf_ (plain function)
/// are the functions the scenario calls by name; uv_ values are put into runtime by RegistComponent.
/// </summary>
public class LuaComponent : MonoBehaviour
{
	#region Constant
	
	private static readonly string[] funcPrefixes = { "ub_", "ua_", "uf_" };
	
	#endregion // Constant

	#region Fields
	
	private HashSet<string> asyncNames = new HashSet<string>();
	
	#endregion // Fields

	#region Properties
	
	/// <summary>
	/// While true for any component the player does not resume the script.
	/// </summary>
	public bool isBlocking { get; set; }
	
	/// <summary>
	/// The player that registered this component for the running scenario.
	/// </summary>
	public LuaPlayer player { get; internal set; }
	
	/// <summary>
	/// The running script's globals.
	/// </summary>
	protected Table runtime
	{
		get { return player.runtime; }
	}
	
	#endregion // Properties

	#region LuaComponent functions
	
	/// <summary>
	/// Called by the player when a scenario starts, after ResetComponent: puts this component's
	/// ub_/ua_/uf_ functions into the script's globals under their own names. A name that another
	/// component registered before is replaced.
	/// </summary>
	public virtual void RegistComponent()
	{
		foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			if (System.Array.Exists(funcPrefixes, _prefix => method.Name.StartsWith(_prefix)))
			{
				MethodInfo m = method;
				runtime.Set(m.Name, DynValue.NewCallback((_ctx, _args) => CallFunction(m, _args), m.Name));
			}
		}
	}
	
	/// <summary>
	/// Called by the player when a scenario starts or is aborted: nothing blocks and no
	/// asynchronous call is pending.
	/// </summary>
	public virtual void ResetComponent()
	{
		isBlocking = false;
		asyncNames.Clear();
	}
	
	#endregion // LuaComponent functions

	#region Protected functions
	
	/// <summary>
	/// False while the same asynchronous call is still pending.
	/// </summary>
	protected bool AddAsync(string _name)
	{
		return asyncNames.Add(_name);
	}
	
	protected void RemoveAsync(string _name)
	{
		asyncNames.Remove(_name);
	}
	
	/// <summary>
	/// Logs the called function and its arguments when the player is verbose.
	/// </summary>
	protected void VerboseFuncName(string _name, params object[] _args)
	{
		if (player != null && player.verbose)
		{
			Debug.Log("Lua : " + GetType().Name + "." + _name + "(" + string.Join(", ", _args) + ")");
		}
	}
	
	#endregion // Protected functions

	#region Private functions
	
	// Lua 引数を C# の引数に変換して呼び出す; ブロックしたらスクリプトを止める
	private DynValue CallFunction(MethodInfo _method, CallbackArguments _args)
	{
		ParameterInfo[] parameters = _method.GetParameters();
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			DynValue arg = _args[i];
			System.Type type = parameters[i].ParameterType;
			if (arg.IsNil())
			{
				values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? System.Activator.CreateInstance(type) : null);
			}
			else
			{
				values[i] = arg.ToObject(type);
			}
		}
		
		object ret;
		try
		{
			ret = _method.Invoke(this, values);
		}
		catch (TargetInvocationException e)
		{
			throw new ScriptRuntimeException(e.InnerException);
		}
		
		// A blocking call suspends the scenario's coroutine; the player resumes it once no
		// component blocks.
		if (isBlocking)
		{
			return DynValue.NewYieldReq(new DynValue[0]);
		}
		return (_method.ReturnType == typeof(void)) ? DynValue.Void : DynValue.FromObject(player.script, ret);
	}
	
	#endregion // Private functions
}
