/*
 * Top library popup: the left and center buttons both change to the World scene, and the right
 * button pushes the menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class LibraryPopupRoot : PopupBase {

	/*==========================================================================*/
	/*  Controller                                                              */
	/*==========================================================================*/
	public override void LeftButtonListener() {
		SceneSequence.f_ChangeScene( "World", 0, null );
	}

	public override void CenterButtonListener() {
		SceneSequence.f_ChangeScene( "World", 0, null );
	}

	public override void RightButtonListener() {
		GeneralRoot.popup.PushOpen( "Menu" );
	}
}
