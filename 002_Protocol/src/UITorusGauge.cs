/*
 * Holds a list of ring images addressed by index and sets their fill offset and fill amount.
 * ResetGauges zeroes every ring, and each SetValue changes a single ring; an index outside the
 * list throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UITorusGauge : MonoBehaviour
{
    // Public

    public List<TorusImage> gauges = new List<TorusImage>();

    void Start()
    {
    }

    public void ResetGauges()
    {
        for (int i = 0; i < gauges.Count; i++)
        {
            gauges[i].fillOffset = 0f;
            gauges[i].fillAmount = 0f;
        }
    }

    public void SetValue(float _offset, float _amount, int _index = 0)
    {
        gauges[_index].fillOffset = _offset;
        gauges[_index].fillAmount = _amount;
    }

    public void SetValue(float _amount, int _index = 0)
    {
        gauges[_index].fillAmount = _amount;
    }
}
