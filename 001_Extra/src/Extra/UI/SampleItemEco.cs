/*
 * Per-item sample handlers. Refresh writes the element index into itemText, and click logs this
 * object's name with the index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Extra.UI
{
    public class SampleItemEco : MonoBehaviour
    {
        public Text itemText = null;

        public void OnRefreshItem(LayoutElementEco _element)
        {
            itemText.text = String.Empty + _element.index;
        }

        public void OnClick(LayoutElementEco _element)
        {
            Debug.Log(name + " : OnClick : " + _element.index);
        }
    }
}
