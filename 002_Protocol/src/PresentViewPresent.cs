/*
 * Pages the player's present list for a scroll view. Refresh copies every entry of
 * PlayerData.dicPresent into infos, sorts it newest first and goes to page 0. MovePage redraws
 * only when the page changes, and RefreshView sizes the scroll view to that page and updates the
 * counters and buttons. PageOffsetIndex and PageElementsCount map rows on the shown page back into
 * infos. Busy hides the content until the next Refresh shows it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentViewPresent : MonoBehaviour
{
	// 定数
	private const int ElementsPerPage = 100;	//!< ページ辺りの要素数


	// Public.
	[Header("Widgets")]
	public Extra.UI.ItemScrollView scrollView;
	public UnityEngine.UI.Text elementCount;
	public UnityEngine.UI.Text pageCount;
	public Extra.UI.ButtonEx firstButton;
	public Extra.UI.ButtonEx prevButton;
	public Extra.UI.ButtonEx nextButton;
	public Extra.UI.ButtonEx lastButton;
	public Extra.UI.ButtonEx getAllButton;


	// Param.
	[Header("Params")]
	public int nowPage = 0;
	public int maxPage = 1;

	public List<PlayerData.PresentInfo> infos = new List<PlayerData.PresentInfo>();


	// Functions.


	//================================================================
	/*!
	* @brief	MonoBehaviourの開始時処理
	*/
	//================================================================
	void Start()
	{
	}

	//================================================================
	/*!
	* @brief	MonoBehaviourの更新時処理
	*/
	//================================================================
	void Update()
	{
	}

	//================================================================
	/*!
	* @brief	初期化処理
	*/
	//================================================================
	public void Initialize()
	{
		// スクロールビューの要素の数を0で作成初期化しておく.
		scrollView.CreateElements(0);
		// Content stays hidden until Refresh turns it back on.
		scrollView.displayContent = false;

		// パラメータリセット.
		this.nowPage = 0;
		this.maxPage = 1;

		this.infos.Clear();
	}

	public void Busy()
	{
		scrollView.displayContent = false;
	}

	//================================================================
	/*!
	* @brief	更新処理
	*/
	//================================================================
	public void Refresh()
	{
		this.infos.Clear();

		// ポップアップ情報をリストに追加.
		foreach(PlayerData.PresentInfo _info in PlayerData.dicPresent.Values)
		{
			this.infos.Add(_info);
		}

		// リストの並び替え.
		this.infos.Sort((_a, _b) => {
				// A later get_date sorts first, and entries with the same get_date fall back to
				// the higher seq_num first.
				if(_a.get_date != _b.get_date)
				{
					return _a.get_date > _b.get_date ? -1 : 1;
				}

				return _b.seq_num - _a.seq_num;
			}
		);


		// ページ準備.
		this.nowPage = -1;
		// nowPage was just set to -1, so MovePage(0) below always sees a change and redraws.
		// Integer division gives 0 items → (-1/100)+1 = 1 page, 100 items → 1 page and 101 items →
		// 2 pages.
		this.maxPage = ((this.infos.Count - 1) / PresentViewPresent.ElementsPerPage) + 1;

		this.scrollView.displayContent = true;
		this.MovePage(0);
	}

	//================================================================
	/*!
	* @brief	現在ページ配列のオフセットインデックスを取得
	*/
	//================================================================
	public int PageOffsetIndex(int _index)
	{
		// The index is relative to the current page, so nowPage 1 and row 5 give infos[105].
		return (this.nowPage * PresentViewPresent.ElementsPerPage) + _index;
	}

	public int PageElementsCount()
	{
		// Counts the items left from this page on, capped at ElementsPerPage. With 250 items, page
		// 2 gives 50 and page 0 gives 100. With no items the count is 0.
		int count = this.infos.Count - (this.nowPage * PresentViewPresent.ElementsPerPage);

		return (PresentViewPresent.ElementsPerPage < count) ? PresentViewPresent.ElementsPerPage : count;
	}

	private void MovePage(int _newPage)
	{
		// Clamping turns Prev on the first page and Next on the last page into no-ops. With a
		// single page every target becomes 0.
		_newPage = Mathf.Clamp(_newPage, 0, this.maxPage - 1);

		if(this.nowPage != _newPage)
		{
			this.nowPage = _newPage;

			this.RefreshView();
		}
	}

	private void RefreshView()
	{
		// UIの変更.
		this.scrollView.CreateElements(this.PageElementsCount());

		this.elementCount.text = "" + this.infos.Count;

		if(this.infos.Count > 0)
		{
			this.pageCount.text = "" + (this.nowPage + 1) + "/" + this.maxPage;
		}
		else
		{
			this.pageCount.text = "- / -";
		}

		this.firstButton.interactable = this.nowPage > 0;
		this.prevButton.interactable = this.nowPage > 0;
		this.nextButton.interactable = this.nowPage < (this.maxPage - 1);
		this.lastButton.interactable = this.nowPage < (this.maxPage - 1);

		this.getAllButton.interactable = this.infos.Count > 0;
	}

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
}
