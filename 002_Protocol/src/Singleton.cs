/*
 * Lazily finds the scene's T component and caches it in a per-T static; it logs an error and
 * returns null when none exists. Unity's null check treats a destroyed instance as null, which
 * forces a new search.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : UnityEngine.MonoBehaviour
{
	#region Private Consts

	private static T instance = null; 

	#endregion

	/// <summary>
	/// シングルトンの実態アクセサ
	/// </summary>
	public static T Instance
	{
		get
		{
			if ( instance == null )
			{
				instance = FindObjectOfType( typeof (T) ) as T;

				if ( instance == null )
				{
					Debug.LogError( "An instance of " + typeof( T ) + 
                        " is needed in the scene, but there is none." );
				}
			}

			return instance;
		}
	}
}
