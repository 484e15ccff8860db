/*
 * Opens the popup through the base class and then fires openRoot for its listeners. The left
 * button changes to the World scene, the right button pushes the Menu popup, and the center button
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class AchievePopupRoot : PopupBase {

    // NOTE: クリック時に関数を呼ぶ時、ダイアログ内のインスタンスを渡すとダイアログを閉じた時事態に破棄されて正しく関数が実行されずエラーが起きるのでイベントにして解決する。ActionNodeで呼んでるので外では呼ばないように。
    public UnityEvent openRoot = new UnityEvent();

    public override void Open() {
        base.Open();
        openRoot.Invoke();
    }

    public override void LeftButtonListener() {
        SceneSequence.f_ChangeScene("World");
    }

    public override void CenterButtonListener() {
    }

    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }
}
