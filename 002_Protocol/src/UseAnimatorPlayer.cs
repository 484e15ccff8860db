/*
 * Wraps an AnimatorPlayer so its GameObject is active only while an animation plays. Play
 * activates the object if it is inactive, and otherwise starts or restarts playback. Update
 * deactivates the object once playback has stopped, and disabling the component also deactivates
 * it.
 */
using UnityEngine;

/// <summary>
/// アニメーションのラップ
/// </summary>
public class UseAnimatorPlayer : MonoBehaviour
{
	//====================================================================================================
	/*!
		@brief	インスペクタ
	*/
	public AnimatorPlayer	animatorPlayer;

	//====================================================================================================
	/*!
		@brief	再生
	*/
	public void Play()
	{
		if (!gameObject.activeSelf)
		{
			// On this path Play only activates the object and makes no AnimatorPlayer.Play call.
			gameObject.SetActive(true);
		}
		else if (animatorPlayer != null && !animatorPlayer.isPlaying)
		{
			animatorPlayer.Play();
		}
		else if (animatorPlayer != null)
		{
			// A call during playback ends the current run and plays again, so repeated calls
			// restart the animation.
			animatorPlayer.PlayEnd();
			animatorPlayer.Play();
		}
	}

	//====================================================================================================
	/*!
		@brief	停止
	*/
	public void Stop()
	{
		if (animatorPlayer != null)
		{
			animatorPlayer.PlayEnd();
		}
	}

	//====================================================================================================
	/*!
		@brief	有効化
	*/
	private void OnEnable()
	{
	}

	//====================================================================================================
	/*!
		@brief	無効化
	*/
	private void OnDisable()
	{
		// Turning the component off also hides the whole GameObject.
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	//====================================================================================================
	/*!
		@brief	初期化
		
	*/
	private void Awake()
	{
		if (animatorPlayer == null)
		{
			// Falls back to an AnimatorPlayer on the same object when none is set.
			animatorPlayer	= GetComponent<AnimatorPlayer>();
		}
	}

	//====================================================================================================
	/*!
		@brief	開始
	*/
	private void Start()
	{
		
	}
	
	//====================================================================================================
	/*!
		@brief	更新
	*/
	private void Update()
	{
		// アニメーションチェック
		CheckAnimator();
	}

	//====================================================================================================
	/*!
		@brief	アニメーションのチェック
	*/
	private void CheckAnimator()
	{
		if (animatorPlayer == null)
		{
			return;
		}

		if (!animatorPlayer.isPlaying)
		{
			// The object hides itself as soon as playback is no longer running.
			gameObject.SetActive(false);
		}
	}
}
