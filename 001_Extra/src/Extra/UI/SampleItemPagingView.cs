/*
 * Demo driver for an ItemPagingView. Start initializes the view with 20, then creates itemCount
 * elements, since Initialize has to come first. Editing the input field parses a new count and
 * rebuilds the elements. Page-change events update the page label and enable the prev and next
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Extra.UI {
    public class SampleItemPagingView : MonoBehaviour
    {
        public ItemPagingView itemPagingView = null;
        [Header("Header")]
        public InputField inputField = null;

        [Header("Footer")]
        public Text pageNo = null;
        public Button prevButton = null;
        public Button nextButton = null;

        [Header("Test")]
        public int itemCount = 100;

        void Start()
        {
            itemPagingView.Initialize(20);
            itemPagingView.CreateElements(itemCount);
            inputField.text = String.Empty + itemCount;
        }

        public void OnPageChanged(ScrollRectPaging _paging)
        {
            prevButton.interactable = _paging.isExistPrevPage;
            nextButton.interactable = _paging.isExistNextPage;
            // pageIndex is zero-based, so the first of 5 pages shows "1 / 5".
            pageNo.text = String.Empty + (_paging.pageIndex + 1) + " / " + _paging.pageCount;
        }

        public void OnEndEdit(String _value)
        {
            // Non-numeric text makes Convert.ToInt32 throw, so the view is not rebuilt.
            itemCount = Convert.ToInt32(_value);
            itemPagingView.CreateElements(itemCount);
        }
    }
}
