using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The shared test harness: each test gets a process-like world (engine, game statics, run folder) and starts the game as the host does.
public static class GameWorld
{
	static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	public static string RunFolder { get; private set; }
	// The errors and exceptions logged since Fresh.
	public static readonly List<string> Errors = new List<string>();

	static GameWorld()
	{
		EngineHost.logToConsole = false;
		EngineHost.logged += (_type, _message) => { if (_type == LogType.Error || _type == LogType.Exception || _type == LogType.Assert) Errors.Add(_message); };
	}

	// A fresh world: the engine reset (OnDisable/OnDestroy as at quit), the game's statics back to their initial values, a new run folder
	// (or the one given, as for a second start on the same device), the host's settings (data path at the repo's Assets, Android).
	public static void Fresh(string _runFolder = null)
	{
		EngineHost.Reset(Path.Combine(Root, "reset"));
		ResetStatics(typeof(SystemRoot).Assembly);
		ResetStatics(typeof(jp.battleship.moriappinfo.AppInfo).Assembly);
		RunFolder = _runFolder ?? Path.Combine(Root, Guid.NewGuid().ToString("N"));
		global::Boot.Settings(RunFolder);
		Errors.Clear();
		// The engine's random numbers (the mock server's lineups among them) start alike in every test, so a run repeats.
		UnityEngine.Random.InitState(1);
	}

	// Fresh, the boot scene as the host makes it (then _setup, as more inspector values), and frames until the Title scene has started.
	public static bool Boot(string _runFolder = null, Action _setup = null)
	{
		Fresh(_runFolder);
		global::Boot.Scene();
		_setup?.Invoke();
		return Run(() => global::Boot.SceneStarted("Title"), 60f);
	}

	public static SceneTitle Title { get { return UnityEngine.Object.FindObjectOfType<SceneTitle>(); } }
	public static SceneSequence Sequence { get { return global::Boot.Sequence; } }

	// After Boot: the version check answered, the terms accepted where the title asks for them (the dialog's Yes; on a first start
	// the first-play shooting follows and hands back to the title), until the opening movie has ended and the title shows its start
	// button with its version, as a player sees it.
	public static bool ShowTitle()
	{
		if (!Run(() => NetworkManager.serverAgreementVersion != null || NetworkManager.isMaintenance))
			return false;
		if (NetworkManager.serverAgreementVersion != SaveData.f_GetString("KeyAgreementVersion", string.Empty))
		{
			if (!Run(() => Title.dialogAgreement.dialog.window.isOpened))
				return false;
			Title.dialogAgreement.OnClickYes();
		}
		return Run(() => global::Boot.SceneStarted("Title") && Title.objectButtons.activeSelf && Title.textVersion.text != string.Empty, 120f);
	}

	// Boot, ShowTitle, the start button, and the login chain until the login data is loaded and the next scene (Tutorial or World)
	// has begun its start.
	public static bool Login(string _runFolder = null)
	{
		if (!Boot(_runFolder) || !ShowTitle())
			return false;
		Title.f_OnClick_StartButton();
		return Run(() => Sequence.nowScene == "Tutorial" || Sequence.nowScene == "World", 120f);
	}

	// The World scene's state (its map waits for a tap in "Play").
	public static string WorldState { get { return (string)typeof(SceneWorld).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType<SceneWorld>()); } }

	// Login, then the map's start: the player closes each popup that the login chain shows over its carrier (the HUD's back button),
	// until the map waits for a tap.
	public static bool LoginToMap()
	{
		if (!Login() || !Run(() => global::Boot.SceneStarted("World")))
			return false;
		for (int i = 0; i < 20 && Run(() => WorldState != "LoginBonus" || GeneralRoot.popup.currentPopup != GeneralRoot.login.popupEmpty) && WorldState == "LoginBonus"; i++)
			Tap(GeneralRoot.hud.leftButton.button);
		return Run(() => WorldState == "Play", 60f);
	}

	// The server clock the game reads (PlayerData.f_ServerUnixTime) moved on, as if the seconds had passed.
	public static void Later(long _seconds)
	{
		FieldInfo _diff = typeof(PlayerData).GetField("serverTimeDiff", BindingFlags.NonPublic | BindingFlags.Instance);
		_diff.SetValue(Singleton<PlayerData>.Instance, (long)_diff.GetValue(Singleton<PlayerData>.Instance) + _seconds);
	}

	// The player's tap on a button (a HUD button, the button itself): the test fails where it is hidden or not interactable.
	public static void Tap(UnityEngine.UI.Button _button)
	{
		Assert.True(_button.gameObject.activeInHierarchy && _button.IsInteractable(), _button.transform.parent?.name + "/" + _button.name + " cannot be tapped");
		var _touch = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
		_button.OnPointerDown(_touch);
		_button.OnPointerUp(_touch);
		_button.OnPointerClick(_touch);
	}

	// The player's drag of a list: its ScrollRect left at the normalized position (x from the left, y from the bottom), then frames.
	public static void Drag(UnityEngine.UI.ScrollRect _scroll, Vector2 _position)
	{
		_scroll.normalizedPosition = _position;
		EngineHost.RunFrames(2);
	}

	// The player's drags down a list, from its top, until a row that the list made shows an element that is wanted; null if none does.
	public static Extra.UI.LayoutElementEco Scroll(Extra.UI.ItemScrollView _list, Func<int, bool> _wanted)
	{
		for (int i = 0; i <= 20; i++)
		{
			Drag(_list.layoutGroupItem.scrollRect, new Vector2(0f, 1f - i / 20f));
			Extra.UI.LayoutElementEco _row = _list.layoutGroupItem.elements.FirstOrDefault(_r => _r.index >= 0 && _wanted(_r.index));
			if (_row != null)
				return _row;
		}
		return null;
	}

	public static string Text(WidgetAccessor _widgets, string _path) { return _widgets.GetComponent<UnityEngine.UI.Text>(_path).text; }

	// The number that an ImageValue draws, as its digits read (leading zeros too): its shown slots' sprites, the ones digit first.
	public static string Drawn(Extra.UI.ImageValue _number)
	{
		return string.Concat(_number.images.Where(_s => _s.gameObject.activeSelf).Select(_s => Array.IndexOf(_number.spriteNumbers, _s.sprite)).Reverse());
	}

	// Steps frames until the condition holds or the game time runs out; returns whether it held.
	public static bool Run(Func<bool> _until, float _seconds = 30f)
	{
		return EngineHost.RunUntil(_until, _seconds);
	}

	// Fresh, then only the system objects and the master DBs, imported through AssetLoader without the title.
	public static bool ImportMasterData()
	{
		Fresh();
		EngineHost.BuildScene(() =>
		{
			EngineHost.CreateObject("System", typeof(SaveData), typeof(AssetLoader)).GetComponent<AssetLoader>().metaPhoneLoadTarget = AssetLoader.MetaTarget.EditorFolder;
			global::Boot.Database();
		});
		var _dbs = UnityEngine.Object.FindObjectsOfType<MasterDB>().Where(_db => _db.importOnLogin).ToList();
		_dbs.ForEach(_db => _db.Import());
		return Run(() => _dbs.All(_db => !_db.isLoading));
	}

	// ---- the game's statics back to their initial values ----
	// Each type's static fields go to their defaults and its static initializer runs again. A readonly reference keeps its object
	// (code may hold it), refilled from the initializer's new one.
	static void ResetStatics(Assembly _assembly)
	{
		const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Type _type in _assembly.GetTypes())
		{
			if (_type.ContainsGenericParameters)
				continue;
			var _fields = _type.GetFields(Statics).Where(_f => !_f.IsLiteral).ToArray();
			var _kept = _fields.Where(_f => _f.IsInitOnly && !_f.FieldType.IsValueType).ToDictionary(_f => _f, _f => _f.GetValue(null));
			foreach (FieldInfo _f in _fields)
				if (!_f.IsInitOnly)
					_f.SetValue(null, _f.FieldType.IsValueType ? Activator.CreateInstance(_f.FieldType) : null);
			if (_type.TypeInitializer != null)
				Initializer(_type)();
			foreach (var _pair in _kept)
			{
				object _new = _pair.Key.GetValue(null);
				if (_pair.Value == null || ReferenceEquals(_new, _pair.Value))
					continue;
				if (_pair.Value is Array _old && _new is Array _made && _old.Length == _made.Length)
					Array.Copy(_made, _old, _old.Length);
				else if (_pair.Value is IList _list && _new is IList _newList)
				{
					_list.Clear();
					foreach (object _item in _newList) _list.Add(_item);
				}
				else if (_pair.Value is IDictionary _dic && _new is IDictionary _newDic)
				{
					_dic.Clear();
					foreach (DictionaryEntry _e in _newDic) _dic.Add(_e.Key, _e.Value);
				}
				SetReadonly(_pair.Key, _pair.Value);
			}
		}
	}

	// A static initializer runs once through the runtime; its body is called here directly.
	static readonly Dictionary<Type, Action> initializers = new Dictionary<Type, Action>();
	static Action Initializer(Type _type)
	{
		if (initializers.TryGetValue(_type, out Action _call))
			return _call;
		IntPtr _function = _type.TypeInitializer.MethodHandle.GetFunctionPointer();
		var _method = new DynamicMethod("cctor", null, Type.EmptyTypes, typeof(GameWorld).Module, true);
		ILGenerator _il = _method.GetILGenerator();
		_il.Emit(OpCodes.Ldc_I8, _function.ToInt64());
		_il.Emit(OpCodes.Conv_I);
		_il.EmitCalli(OpCodes.Calli, CallingConventions.Standard, typeof(void), Type.EmptyTypes, null);
		_il.Emit(OpCodes.Ret);
		return initializers[_type] = (Action)_method.CreateDelegate(typeof(Action));
	}

	static void SetReadonly(FieldInfo _field, object _value)
	{
		var _method = new DynamicMethod("set", null, new[] { typeof(object) }, _field.Module, true);
		ILGenerator _il = _method.GetILGenerator();
		_il.Emit(OpCodes.Ldarg_0);
		_il.Emit(_field.FieldType.IsValueType ? OpCodes.Unbox_Any : OpCodes.Castclass, _field.FieldType);
		_il.Emit(OpCodes.Stsfld, _field);
		_il.Emit(OpCodes.Ret);
		((Action<object>)_method.CreateDelegate(typeof(Action<object>)))(_value);
	}
}
