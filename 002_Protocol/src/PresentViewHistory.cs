/*
 * Pages the present history at 100 entries per page for a scroll view whose rows read infos
 * through PageOffsetIndex. Refresh copies every history entry from player data, sorts them newest
 * first and jumps to page 0. The page buttons call MovePage, which clamps the target and rebuilds
 * only when the page changes. Initialize and Busy hide the content until the next Refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Extra.UI;

public class PresentViewHistory : MonoBehaviour
{
    #region Fields

    #region Widgets

    [Header("Widgets")]

    public ItemScrollView scrollView = null;

    public Text elementCount = null;
    public Text pageCount = null;

    public ButtonEx firstButton = null;
    public ButtonEx prevButton = null;
    public ButtonEx nextButton = null;
    public ButtonEx lastButton = null;

    #endregion

    #region Params

    [Header("Params")]
    public int nowPage = 0;
    public int maxPage = 1;

    const int ElementsPerPage = 100; // １ページあたりの要素数

    public List<PlayerData.PresentInfo> infos = new List<PlayerData.PresentInfo>();

    #endregion

    #endregion

    #region MonoBehaviour functions

    void Start()
    {
    }

    void Update()
    {
    }

    #endregion

    #region Public functions

    public void Initialize()
    {
        this.scrollView.CreateElements(0);
        this.scrollView.displayContent = false;

        this.nowPage = 0;
        this.maxPage = 1;

        this.infos.Clear();
    }

    public void Busy()
    {
        this.scrollView.displayContent = false;
    }

    public void Refresh()
    {
        this.infos.Clear();

		Debug.Log("PresentViewHistory.Refresh() : count = " + PlayerData.dicPresentHistory.Count);
        foreach (PlayerData.PresentInfo info in PlayerData.dicPresentHistory.Values)
        {
            this.infos.Add(info);
        }

        /* 配布日時降順で表示する */
        this.infos.Sort((_a, _b) =>
        {
            // Descending receive_date, with ties broken by descending seq_num; for equal dates,
            // seq_num 7 comes before 3.
            return (_a.receive_date != _b.receive_date) ? (_a.receive_date > _b.receive_date) ? -1 : 1 : (_b.seq_num - _a.seq_num);
        });

        // Setting -1 guarantees that MovePage(0) sees a change and rebuilds, even when the view is
        // already on page 0.
        this.nowPage = -1;
        // Ceiling division with at least one page: 0 entries give (-1)/100+1 = 1 because C#
        // truncates toward zero, 100 entries give 1 and 101 give 2.
        this.maxPage = (this.infos.Count - 1) / ElementsPerPage + 1;

        this.scrollView.displayContent = true;

        this.MovePage(0);
    }

    public int PageOffsetIndex(int _index)
    {
        return this.nowPage * ElementsPerPage + _index;
    }

    public int PageElementsCount()
    {
        // Rows on the current page: with 250 entries, page 2 has 50.
        int leftElements = this.infos.Count - this.nowPage * ElementsPerPage;

        return (ElementsPerPage < leftElements) ? ElementsPerPage : leftElements;
    }

    #endregion

    #region Private functions

    void MovePage(int _newPage)
    {
        // Out-of-range targets are clamped, so Prev on page 0 or Next on the last page changes
        // nothing.
        _newPage = Mathf.Clamp(_newPage, 0, this.maxPage - 1);

        if (nowPage != _newPage)
        {
            nowPage = _newPage;

            this.RefreshView();
        }
    }

    //リスト内の表示要素の数などを計算し、再表示
    void RefreshView()
    {
        // Rebuilds the scroll elements for this page only; each row then resolves its data through
        // PageOffsetIndex.
        this.scrollView.CreateElements(this.PageElementsCount());
        
        //要素の表示
        this.elementCount.text = string.Empty + this.infos.Count;

        //ページの表示
        if (this.infos.Count > 0)
        {
            this.pageCount.text = string.Empty + (this.nowPage + 1) + "/" + this.maxPage;
        }
        else
        {
            this.pageCount.text = "- / -";
        } 

        //ページ送りボタンのインタラクト
        this.firstButton.interactable = this.nowPage > 0;
        this.prevButton.interactable = this.nowPage > 0;
        // Next and Last are enabled only while a later page exists; First and Prev only past page
        // 0.
        this.nextButton.interactable = this.nowPage < this.maxPage - 1;
        this.lastButton.interactable = this.nowPage < this.maxPage - 1;
    }

    #endregion

    #region Functions for Widgets

    public void OnClick_FirstPage()
    {
        this.MovePage(0);
    }

    public void OnClick_PrevPage()
    {
        this.MovePage(this.nowPage - 1);
    }

    public void OnClick_NextPage()
    {
        this.MovePage(this.nowPage + 1);
    }

    public void OnClick_LastPage()
    {
        this.MovePage(this.maxPage - 1);
    }

    #endregion
}
