using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Extra.UI;

/// <summary>
/// The grade-up show of the character info popup. The snacks given with AddOyatsu gather on the
/// character under beforeCharaRoot, a flash covers the change (onFlashOut is raised then, and the
/// grade goes up by one), and the character under afterCharaRoot shows. isPlaying holds from
/// PlayGradeUp until the flash has ended. The times are chosen: the popup hides its own snack
/// slots 0.8 s after PlayGradeUp (PopupCharaInfo.PerformGradeUp), so the snacks gather in 0.8 s.
/// </summary>
public class UIGradeUpChara : MonoBehaviour
{
    // Public

    [Header("Widgets")]
    public GameObject       beforeCharaRoot;
    public GameObject       afterCharaRoot;
    public ImageCount       grade;
    // One snack: a UIItemThumb with an ImageValue for the count among its children.
    public UIItemThumb      prefabOyatsu;
    public Transform        oyatsuRoot;
    // The flash; with none, flashTime stands for it.
    public AnimatorPlayer   flash;
    public UnityEvent       onFlashOut = new UnityEvent();

    [Header("Time")]
    public float            gatherTime = 0.8f;
    public float            flashTime = 0.6f;

    public bool             isPlaying { get; private set; }

    // Private

    private int                     m_grade;
    private List<UIItemThumb>       listOyatsu = new List<UIItemThumb>();

    public void SetGrade(int _grade)
    {
        m_grade = _grade;
        grade.SetCount(_grade);
    }

    /// <summary>
    /// Puts one snack at _localPos; an empty slot (no id or no count) puts nothing.
    /// </summary>
    public void AddOyatsu(int _itemId, int _count, Vector3 _localPos)
    {
        if (_itemId <= 0 || _count <= 0)
        {
            return;
        }

        UIItemThumb _oyatsu = Instantiate(prefabOyatsu, oyatsuRoot, false);
        _oyatsu.gameObject.SetActive(true);
        _oyatsu.transform.localPosition = _localPos;
        _oyatsu.id = _itemId;
        ImageValue _value = _oyatsu.GetComponentInChildren<ImageValue>(true);
        if (_value != null)
        {
            _value.value = _count;
        }
        listOyatsu.Add(_oyatsu);
    }

    public void PlayGradeUp()
    {
        StopAllCoroutines();
        isPlaying = true;
        StartCoroutine(PerformGradeUp());
    }

    private IEnumerator PerformGradeUp()
    {
        beforeCharaRoot.SetActive(true);
        afterCharaRoot.SetActive(false);

        // The snacks move from their places to the character.
        List<Vector3> _from = new List<Vector3>();
        for (int i = 0; i < listOyatsu.Count; i++)
        {
            _from.Add(listOyatsu[i].transform.localPosition);
        }
        for (float _time = 0.0f; _time < gatherTime; _time += Time.deltaTime)
        {
            float _rate = Easing.EaseInCubic(_time / gatherTime);
            for (int i = 0; i < listOyatsu.Count; i++)
            {
                listOyatsu[i].transform.localPosition = Vector3.Lerp(_from[i], Vector3.zero, _rate);
            }
            yield return null;
        }
        for (int i = 0; i < listOyatsu.Count; i++)
        {
            Destroy(listOyatsu[i].gameObject);
        }
        listOyatsu.Clear();

        // The flash: the change happens while it covers the character.
        if (flash != null)
        {
            flash.Play();
        }
        yield return new WaitForSeconds(flashTime * 0.5f);

        beforeCharaRoot.SetActive(false);
        afterCharaRoot.SetActive(true);
        SetGrade(m_grade + 1);
        onFlashOut.Invoke();

        yield return new WaitForSeconds(flashTime * 0.5f);
        while (flash != null && flash.isPlaying)
        {
            yield return null;
        }

        isPlaying = false;
    }
}
