using UnityEngine;
using System.Collections;
using MoonSharp.Interpreter;

/// <summary>
/// Runs a tutorial scenario written in Lua. The script runs as a coroutine, a step per frame: it is
/// suspended by a blocking ub_ call (or its own coroutine.yield()) and resumed on a later frame
/// once no LuaComponent blocks. The components are those under the GeneralTutorial that owns this
/// player; its OnFinishedScenario is called when the scenario ends, fails or is aborted.
/// </summary>
public class LuaPlayer : MonoBehaviour
{
	#region Serialize
	
	public TextAsset luaScript;
	
	/// <summary>
	/// Handed to the script as the global uv_argument.
	/// </summary>
	public string argument;
	
	[Header("Debug")]
	public bool verbose;
	
	#endregion // Serialize

	#region Fields
	
	private LuaComponent[] components = new LuaComponent[0];
	private MoonSharp.Interpreter.Coroutine luaCoroutine;
	private IEnumerator routine;
	
	#endregion // Fields

	#region Properties
	
	public bool isRunning { get; private set; }
	
	public Script script { get; private set; }
	
	/// <summary>
	/// The running script's globals, where the components put their functions and uv_ values.
	/// </summary>
	public Table runtime
	{
		get { return script.Globals; }
	}
	
	#endregion // Properties

	#region Public functions
	
	/// <summary>
	/// Starts luaScript; a scenario still running is dropped without being reported.
	/// </summary>
	public void Run()
	{
		Stop();
		
		script = new Script();
		
		// コンポーネントを初期化して登録
		components = Owner().GetComponentsInChildren<LuaComponent>(true);
		foreach (LuaComponent component in components)
		{
			component.player = this;
			component.ResetComponent();
		}
		foreach (LuaComponent component in components)
		{
			component.RegistComponent();
		}
		runtime["uv_argument"] = argument;
		
		isRunning = true;
		try
		{
			luaCoroutine = script.CreateCoroutine(script.LoadString(luaScript.text, null, luaScript.name)).Coroutine;
		}
		catch (InterpreterException e)
		{
			Debug.LogError("LuaPlayer(" + luaScript.name + ") : " + e.DecoratedMessage);
			Finish();
			return;
		}
		routine = co_run();
		StartCoroutine(routine);
	}
	
	/// <summary>
	/// Stops the running scenario, resets the components and reports the end.
	/// </summary>
	public void Abort()
	{
		if (!isRunning)
		{
			return;
		}
		
		Stop();
		foreach (LuaComponent component in components)
		{
			component.ResetComponent();
		}
		Finish();
	}
	
	#endregion // Public functions

	#region Private functions
	
	IEnumerator co_run()
	{
		while (true)
		{
			// ブロック中は待つ
			while (IsBlocking())
			{
				yield return null;
			}
			
			try
			{
				luaCoroutine.Resume();
			}
			catch (InterpreterException e)
			{
				Debug.LogError("LuaPlayer(" + luaScript.name + ") : " + e.DecoratedMessage);
				routine = null;
				Finish();
				yield break;
			}
			
			if (luaCoroutine.State == CoroutineState.Dead)
			{
				routine = null;
				Finish();
				yield break;
			}
			
			yield return null;
		}
	}
	
	private bool IsBlocking()
	{
		foreach (LuaComponent component in components)
		{
			if (component.isBlocking)
			{
				return true;
			}
		}
		return false;
	}
	
	private void Stop()
	{
		if (routine != null)
		{
			StopCoroutine(routine);
			routine = null;
		}
		isRunning = false;
	}
	
	// isRunning is cleared first, so the finished callback may start the next scenario.
	private void Finish()
	{
		isRunning = false;
		GeneralTutorial tutorial = GetComponentInParent<GeneralTutorial>();
		if (tutorial != null)
		{
			tutorial.OnFinishedScenario();
		}
	}
	
	private Component Owner()
	{
		GeneralTutorial tutorial = GetComponentInParent<GeneralTutorial>();
		return (tutorial != null) ? (Component)tutorial : this;
	}
	
	#endregion // Private functions
}
