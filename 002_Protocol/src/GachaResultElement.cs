/*
 * One cell of the gacha result list. Init chooses the character or snack layout and hides the
 * count, New and bonus marks; Open plays a scale tween, and OnFinishedTween then reveals those
 * marks and calls Open's callback once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaResultElement : MonoBehaviour
{
    #region Fields

    public Extra.UI.GameObjectList objectList;
    public Extra.UI.ScaleTween scaleTween;
    public UITamaNekoThumb tamanekoThumb;
    public UIItemThumb itemThumb;
    public Extra.UI.ImageCount itemGrade;
    public GameObject objectIcon, objectNew;
    public Text textCount;
    public GameObject objectBonus;
    public Extra.UI.ScaleTween bonusTween;

    [Header("Dialog")]
    public DialogGachaNewCharacter dialogChara;

    int id = 0, count = 0;
    bool isNew = false, isBonus = false;
    System.Action callbackTween = null;

    #endregion

    #region Methods

    /// <summary>
    /// Snack grade comes from the last digit of the id, e.g. 200000013 shows 3. New is tracked only
    /// for characters.
    /// </summary>
    public void Init(bool _tamaneko, int _id, int _count, bool _new, bool _bonus)
    {
        objectIcon.SetActive(false);
        if (_tamaneko)
        {
            objectList.Change("Tamaneko");
            tamanekoThumb.id = _id;
        }
        else
        {
            objectList.Change("Oyatsu");
            itemThumb.id = _id;
            itemGrade.SetCount(_id % 10);
        }

        textCount.transform.parent.gameObject.SetActive(false);
        objectNew.SetActive(false);
        objectBonus.SetActive(false);

        id = _id;
        count = _count;
        isNew = _tamaneko && _new;
        isBonus = _bonus;
    }

    public void Open(System.Action _callback)
    {
        callbackTween = _callback;
        objectIcon.SetActive(true);
        // New characters get a slower 0.5-second pop, others 0.1 seconds.
        scaleTween.duration = isNew ? 0.5f : 0.1f;
        scaleTween.Play();
    }

    public void OnFinishedTween()
    {
        if (isNew)
        {
            objectNew.SetActive(true);
        }
        if (isBonus)
        {
            objectBonus.SetActive(true);
            bonusTween.Play();
        }
        textCount.text = string.Format("×{0}", count);
        textCount.transform.parent.gameObject.SetActive(true);
        if (callbackTween != null)
        {
            // The callback is cleared before it runs, so a repeated tween finish, or a callback
            // that reopens this element, does not fire it twice.
            System.Action _callback = callbackTween;
            callbackTween = null;
            _callback();
        }
    }

    public void OnClickTamaneko()
    {
        // Opens the character dialog with the stored values and an empty close callback.
        dialogChara.Open(id, count, isNew, () => { });
    }

    #endregion
}
