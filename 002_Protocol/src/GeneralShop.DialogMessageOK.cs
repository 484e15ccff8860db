/*
 * Shows a dialog with a title, a message and OK and Cancel handlers. OpenOk stores an optional
 * callback, fills the Title and Message widgets and then shows the dialog; when no DialogBase is
 * found it activates the GameObject instead. OnClickOk runs the stored callback at most once, or
 * closes the dialog when none is set, and OnClickCancel follows the same pattern with
 * callbackCancel. Awake looks for a DialogBase on the same object when none is assigned in the
 * inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Extra;
using Extra.UI;

public class GeneralShopDialogMessageOK : MonoBehaviour
{
    public DialogBase dialog;
    public WidgetAccessor widgets;

    private Action callback;
    private Action callbackCancel;

    /// <summary>
    /// メッセージOKダイアログを開く
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_message"></param>
    /// <param name="_callback"></param>
    public void OpenOk(string _title, string _message, Action _callback = null)
    {
        // Each call replaces any earlier callback, even with null, so a plain OK dialog drops a
        // callback left over from a previous open.
        callback = _callback;
        SetMessage(_title, _message);
        if (dialog != null)
        {
            dialog.Open();
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// メッセージOKダイアログを閉める
    /// </summary>
    /// <param name="_quick"></param>
    public void Close(bool _quick = false)
    {
        // This mirrors OpenOk: the GameObject is deactivated only when no DialogBase could be
        // found.
        if (dialog != null)
        {
            dialog.Close(_quick);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An event firing when <see cref="DialogBase.Close(bool)"/> done
    /// </summary>
    public void Closed()
    {

    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
        // GetComponent if no dialog assigned
        if (dialog == null)
        {
            dialog = GetComponent<DialogBase>();
        }
    }

    /// <summary>
    /// OKボタンを押した時の処理
    /// </summary>
    public void OnClickOk()
    {
        if (callback != null)
        {
            // The field is cleared before the call, so a callback that reopens this dialog with a
            // new callback keeps the new one. A second click cannot run the same callback twice.
            // When a callback is set the dialog is not closed here, so the callback must close it.
            Action callback_temp = callback;
            callback = null;
            callback_temp();
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Cancelボタンを押した時の処理
    /// </summary>
    public void OnClickCancel()
    {
        if (callbackCancel != null)
        {
            // This uses the same clear-then-invoke order as OnClickOk, and the dialog is likewise
            // left open when a handler runs.
            Action callbackCancel_temp = callbackCancel;
            callbackCancel = null;
            callbackCancel_temp();
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// UIのセット
    /// </summary>
    /// <param name="_message"></param>
    private void SetMessage(string _title, string _message)
    {
        widgets.SetText("Title", _title);
        widgets.SetText("Message", _message);
    }
}
