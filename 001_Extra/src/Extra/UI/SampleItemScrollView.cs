/*
 * Demo driver for an ItemScrollView. Start creates itemCount elements and shows the count in the
 * input field. Editing the field parses a new count and rebuilds the elements; non-numeric text
 * throws before the rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Extra.UI {
    public class SampleItemScrollView : MonoBehaviour
    {
        public ItemScrollView itemScrollView = null;

        [Header("Header")]
        public InputField inputField = null;

        [Header("Test")]
        public int itemCount = 100;

        void Start()
        {
            itemScrollView.CreateElements(itemCount);
            inputField.text = String.Empty + itemCount;
        }

        public void OnEndEdit(String _value)
        {
            itemCount = Convert.ToInt32(_value);
            itemScrollView.CreateElements(itemCount);
        }
    }
}
