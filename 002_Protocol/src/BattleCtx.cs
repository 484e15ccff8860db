/*
 * Holds one battle instance ID on the singleton instance; the static members read and replace it,
 * and Awake clears it.
 */
using UnityEngine;

public class BattleCtx : Singleton<BattleCtx>
{
	string battleInstanceID = string.Empty;

	public static string instanceID
	{
		get
		{
			return Instance.battleInstanceID;
		}
	}

	void Awake()
	{
		f_Reset();
	}

	public static void f_Reset()
	{
		Instance.battleInstanceID = string.Empty;
	}

	public static void SetInstanceID(string _instanceID)
	{
		Instance.battleInstanceID = _instanceID;
	}
}
