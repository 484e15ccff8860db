/*
 * Sample callbacks for a LayoutElementEco. Refresh shows the element's index in the text field,
 * and click logs that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Extra.UI;

namespace Extra.UI
{
    public class LayoutElementEcoSample : MonoBehaviour
    {
        public Text text = null;
        void Start()
        {
        }

        public void OnRefresh(LayoutElementEco _item)
        {
            text.text = String.Empty + _item.index;
        }

        public void OnClick(LayoutElementEco _item)
        {
            Debug.Log("OnClick " + _item.index);
        }
    }
}
