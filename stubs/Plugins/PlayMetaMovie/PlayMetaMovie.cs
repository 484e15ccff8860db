// Stands in for the PlayMetaMovie movie-player plug-in: full-screen playback of a file under StreamingAssets, calling back when it ends.
using System;
using System.Collections;
using UnityEngine;

public static class PlayMetaMovie
{
	// How long a movie "plays" here, in game seconds: nothing is drawn, the caller only waits for the end.
	public static float playSeconds = 1f;

	// Plays Application.streamingAssetsPath/_file; _onEnd is called once playback has ended.
	public static void Play_StreamingAssets(string _file, Action _onEnd)
	{
		Debug.Log("PlayMetaMovie: " + System.IO.Path.Combine(Application.streamingAssetsPath, _file));
		var go = new GameObject("PlayMetaMovie");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<PlayMetaMoviePlayer>().StartCoroutine(Play(go, _onEnd));
	}

	static IEnumerator Play(GameObject _go, Action _onEnd)
	{
		yield return new WaitForSeconds(playSeconds);
		UnityEngine.Object.Destroy(_go);
		if (_onEnd != null)
			_onEnd();
	}
}

// The player's object for the length of one playback.
public class PlayMetaMoviePlayer : MonoBehaviour
{
}
