/*
 * Wraps Unity's Break and logging calls so each one forwards to UnityEngine.Debug only when
 * isDebugBuild is true. In other builds every call returns without doing anything.
 * Global-namespace code that calls Debug.Log without a qualifier reaches this class.
 */
using System;
using UnityEngine;

public static class Debug
{
	//----------------
	// Unity標準Debugクラスのメソッド.
	//----------------

	public static void Break()
	{
		if (IsEnable())
		{
			UnityEngine.Debug.Break();
		}
	}

	public static void Log(object _message)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.Log(_message);
		}
	}

	public static void LogWarning(object _message)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogWarning(_message);
		}
	}

	public static void LogError(object _message)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogError(_message);
		}
	}

	public static void Log(object _message, UnityEngine.Object _context)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.Log(_message, _context);
		}
	}

	private static bool IsEnable()
	{
		return UnityEngine.Debug.isDebugBuild;
	}
}
