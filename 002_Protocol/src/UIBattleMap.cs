/*
 * Singleton with a static ResetUI entry point that has no effect.
 */
using UnityEngine;
using Extra.UI;

public class UIBattleMap : Singleton<UIBattleMap>
{
    public static void ResetUI()
    {

    }
}
