/*
 * Builds the matoneko collection list from two tables, first the matoneko rows and then the boss
 * rows. Each entry is marked open when the player's library record has a positive count, and a
 * running count of open entries is kept. Create fills dataList, sizes the scroll view to it and
 * writes the summary and sort-button texts. OnClick_Sort advances the sort mode and calls Refresh,
 * which re-sorts dataList in place and refreshes the existing scroll elements without rebuilding
 * them. The open-index helpers read dataList in its current sorted order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Extra.UI;

public class LibraryViewMatoneko : MonoBehaviour
{
    #region Inner Classes

    /// <summary>
    /// Member order is the cycle order used by OnClick_Sort and the index into sortByTextKey, so
    /// adding a mode means updating both and SortByLength.
    /// </summary>
    public enum SortBy : int
    {
        Id,
        Boss,
        Time,
    }

    public class Data
    {
        public int id;
        public bool open;

        /// <summary>
        /// Group key used by the Id and Boss sorts: 1 for member-range ids, 2 for every other
        /// matoneko row and 3 for boss rows.
        /// </summary>
        public int boss;
        public long time;
    }

    #endregion

    #region Fields

    public const int SortByLength = 3;

    #region Widgets

    [Header("Widgets")]
    public ItemScrollView scrollView;
    public Text summary;
    public ButtonEx sortButton;
    #endregion

    #region Params

    [Header("Params")]
    public List<Data> dataList = new List<Data>();
    /// <summary>
    /// Set only by CreateDataList; Refresh re-sorts the list but does not recount.
    /// </summary>
    public int dataListOpenCount = 0;

    SortBy sortBy = SortBy.Id;

    string[] sortByTextKey = new string[]
    {
        "matoneko-sort-id",
        "matoneko-sort-boss",
        "matoneko-sort-newness",
    };

    #endregion
    #endregion

    #region Member functions

    /// <summary>
    /// Range checks are inclusive on both ends, e.g. 120000000 and 120999999 both count as members.
    /// </summary>
    public bool IsMatoMemberId(int _id)
    {
        return (120000000 <= _id && _id <= 120999999);
    }

    public bool IsMatoLeaderId(int _id)
    {
        return (122000000 <= _id && _id <= 122999999);
    }

    public bool IsMatoBossId(int _id)
    {
        return (121000000 <= _id && _id <= 121999999);
    }

    /// <summary>
    /// Returns 0 both when the first entry is open and when no entry is open or the list is empty.
    /// </summary>
    public int openFirstIndex
    {
        get
        {
            for (int i = 0; i < this.dataList.Count; ++i)
            {
                if (this.dataList[i].open)
                {
                    return i;
                }
            }

            return 0;
        }
    }

    public int openLastIndex
    {
        get
        {
            for (int i = this.dataList.Count - 1; i >= 0; --i)
            {
                if (this.dataList[i].open)
                {
                    return i;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Counts open entries before _index in the current order; for open flags [true, false, true]
    /// and _index 2 it returns 1. An _index above Count throws.
    /// </summary>
    public int OpenIndex(int _index)
    {
        int openIndex = 0;

        for (int i = 0; i < _index; ++i)
        {
            if (this.dataList[i].open)
            { ++openIndex; }
        }

        return openIndex;
    }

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

    /// <summary>
    /// The list must exist before CreateElements, which takes its count.
    /// </summary>
    public void Create()
    {
        this.CreateDataList();

        this.scrollView.CreateElements(this.dataList.Count);

        this.RefreshWidgets();
    }

    public void Refresh()
    {
        this.SortDataList();

        this.scrollView.RefreshElements();

        this.RefreshWidgets();
    }

    #endregion

    #region Private functions

    void CreateDataList()
    {
        this.dataList.Clear();
        this.dataListOpenCount = 0;

        foreach (NekoDB.Matoneko dataTable in NekoDB.matonekoTable)
        {
            PlayerData.LibraryMatonekoInfo libraryInfo = PlayerData.f_GetLibraryMatonekoInfo(dataTable.matoneko_id);

            Data data = new Data();

            data.id = dataTable.matoneko_id;
            data.open = (libraryInfo != null && libraryInfo.matoneko_count > 0);

            // Custom.
            data.boss = (this.IsMatoMemberId(dataTable.matoneko_id)) ? 1 : 2;
            data.time = (libraryInfo != null) ? libraryInfo.first_get_time : 0;

            this.dataList.Add(data);

            if (data.open)
            { ++this.dataListOpenCount; }
        }

        foreach (NekoDB.MatoBoss dataTable in NekoDB.matobossTable)
        {
            PlayerData.LibraryMatonekoInfo libraryInfo = PlayerData.f_GetLibraryMatonekoInfo(dataTable.matoboss_id);

            Data data = new Data();

            data.id = dataTable.matoboss_id;
            data.open = (libraryInfo != null && libraryInfo.matoneko_count > 0);

            // Custom.
            data.boss = 3; // Boss3.
            // Under the Time sort, boss rows therefore compare by their id value against real
            // times, and rows with time 0 sort last.
            data.time = dataTable.matoboss_id; // We don't have matoboss time, and use id instead.

            this.dataList.Add(data);

            if (data.open)
            { ++this.dataListOpenCount; }
        }

        this.SortDataList();
    }

    void SortDataList()
    {
        switch (this.sortBy)
        {
            case SortBy.Id:
            {
                this.dataList.Sort((a, b) =>
                {
                    // Ascending group (members, other matoneko, bosses), then ascending id; the
                    // Boss case below only reverses the group order.
                    return (a.boss != b.boss) ? a.boss - b.boss : a.id - b.id;
                });

                break;
            }

            case SortBy.Boss:
            {
                this.dataList.Sort((a, b) =>
                {
                    return (a.boss != b.boss) ? b.boss - a.boss : a.id - b.id;
                });

                break;
            }

            case SortBy.Time:
            {
                this.dataList.Sort((a, b) =>
                {
                    // Newest first, decided by the sign of the long difference, so no long-to-int
                    // cast is needed: a.time 5 and b.time 9 give 1, placing a after b. Equal times
                    // fall back to ascending id.
                    return (a.time != b.time) ? (b.time - a.time > 0) ? 1 : -1 : a.id - b.id;
                });

                break;
            }
        }
    }

    void RefreshWidgets()
    {
        int openCount = this.dataListOpenCount;
        int totalCount = this.dataList.Count;

        this.summary.text =
            string.Format(
                LocalizeDB.f_GetLocalize("library", "RegistCount"),
                openCount,
                totalCount);

        this.sortButton.text.text = LocalizeDB.f_GetLocalize("general", this.sortByTextKey[(int)this.sortBy]);
    }

    #endregion

    #region Functions for Widgets

    public void AllOpen()
    {
    }

    public void OnClick_Sort()
    {
        // Cycles Id, Boss, Time and back to Id.
        this.sortBy = (SortBy)(((int)this.sortBy + 1) % SortByLength);

        this.Refresh();
    }

    #endregion
};
