/*
 * Demo driver for a PagingView. Start creates pageCount pages and shows the count in the input
 * field, and editing the field rebuilds with a new count. Page-change events toggle the prev and
 * next buttons and write the page label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Extra.UI {
    public class SamplePagingView : MonoBehaviour
    {
        public PagingView pagingView = null;
        [Header("Header")]
        public InputField inputField = null;

        [Header("Footer")]
        public Text pageNo = null;
        public Button prevButton = null;
        public Button nextButton = null;

        [Header("Test")]
        public int pageCount = 100;

        void Start()
        {
            pagingView.CreateElements(pageCount);
            inputField.text = String.Empty + pageCount;
        }

        public void OnPageChanged(ScrollRectPaging _paging)
        {
            prevButton.interactable = _paging.isExistPrevPage;
            nextButton.interactable = _paging.isExistNextPage;
            // pageIndex is zero-based, so the third of 10 pages shows "3 / 10".
            pageNo.text = String.Empty + (_paging.pageIndex + 1) + " / " + _paging.pageCount;
        }

        public void OnEndEdit(String _value)
        {
            // Non-numeric text makes Convert.ToInt32 throw, so pageCount and the view stay
            // unchanged.
            pageCount = Convert.ToInt32(_value);
            pagingView.CreateElements(pageCount);
        }
    }
}
