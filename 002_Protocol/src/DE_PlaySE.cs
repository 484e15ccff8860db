/*
 * Plays the sound effect seName each time the Animator enters this state, passing the animator's
 * transform when localFlag is set.
 */
using UnityEngine;

public class DE_PlaySE : StateMachineBehaviour {

	public bool localFlag = true;

	public string seName = string.Empty;


	// OnStateEnter
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if( localFlag ){
			AudioManager.f_PlaySE (seName, animator.transform,1.0f);
		}else{
			AudioManager.f_PlaySE (seName, 1.0f);
		}

	}

}
