/*
 * Builds the tamaneko collection list from the character table, keeping only ids up to 119999999.
 * An entry is marked open whenever the player has any library record for it. Each entry carries a
 * first-get time, a grade taken from the last two id digits, and element and type values passed
 * through lookup tables; the five sort modes order by these fields. Create fills the list, sizes
 * the scroll view and writes the summary and sort label. OnClick_Sort and OnPressHold_AllOpen
 * change state and call Refresh, which re-sorts in place and refreshes the existing scroll
 * elements.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Extra.UI;

public class LibraryViewTamaneko : MonoBehaviour
{
    #region Inner Classes

    /// <summary>
    /// Order must match sortByTextKey and SortByLength, since OnClick_Sort steps through the
    /// members by index.
    /// </summary>
    public enum SortBy : int
    {
        Id,
        Time,
        Grade,
        Element,
        Type,
    }

    public class Data
    {
        public int id;
        public bool open;

        public long time;
        public int grade;
        public int element;
        public int type;
    }

    #endregion

    #region Fields

    public const int SortByLength = 5;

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
    /// Set only by CreateDataList; Refresh re-sorts without recounting.
    /// </summary>
    public int dataListOpenCount = 0;

    SortBy sortBy = SortBy.Id;

    string[] sortByTextKey = new string[]
    {
        "tamaneko-sort-id",
        "tamaneko-sort-newness",
        "tamaneko-sort-grade",
        "tamaneko-sort-element",
        "tamaneko-sort-type",
    };

    /// <summary>
    /// Identity maps indexed by the row's element and battle_type; a value outside 0-3 or 0-4
    /// throws IndexOutOfRangeException.
    /// </summary>
    readonly int[] elementTable = new int[] { 0, 1, 2, 3 };
    readonly int[] typeTable = new int[] { 0, 1, 2, 3, 4 };

    #endregion
    #endregion

    #region Member functions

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

        foreach (CharacterDB.Character dataTable in CharacterDB.characterTable)
        {
            // Rows with larger ids are skipped and never counted in the total.
            if (dataTable.character_id <= 119999999)
            {
                PlayerData.LibraryCharacterInfo libraryInfo = PlayerData.f_GetLibraryCharacterInfo(dataTable.character_id);

                Data data = new Data();

                data.id = dataTable.character_id;
                // Any existing record opens the entry, with no count check as the matoneko view
                // uses.
                data.open = (libraryInfo != null);

                data.time = (libraryInfo != null) ? libraryInfo.first_get_time : 0;
                // Grade is the id modulo 100; for id 110001203 it is 3.
                data.grade = dataTable.character_id % 100;
                data.element = this.elementTable[dataTable.element];
                data.type = this.typeTable[dataTable.battle_type];

                this.dataList.Add(data);

                if (data.open)
                { ++this.dataListOpenCount; }
            }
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
                    // Plain ascending id; ids here are positive and below 120000000, so the int
                    // difference cannot overflow.
                    return a.id - b.id;
                });

                break;
            }

            case SortBy.Time:
            {
                this.dataList.Sort((a, b) =>
                {
                    // Newest first by the sign of the long difference; entries without a record
                    // have time 0 and sort after dated ones, with ties broken by ascending id.
                    return (a.time != b.time) ? (b.time - a.time > 0) ? 1 : -1 : a.id - b.id;
                });

                break;
            }

            case SortBy.Grade:
            {
                this.dataList.Sort((a, b) =>
                {
                    // Highest grade first; the element and type modes below sort ascending, and
                    // all three break ties by id.
                    return (a.grade != b.grade) ? b.grade - a.grade : a.id - b.id;
                });

                break;
            }

            case SortBy.Element:
            {
                this.dataList.Sort((a, b) =>
                {
                    return (a.element != b.element) ? a.element - b.element : a.id - b.id;
                });

                break;
            }

            case SortBy.Type:
            {
                this.dataList.Sort((a, b) =>
                {
                    return (a.type != b.type) ? a.type - b.type : a.id - b.id;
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

    public void OnClick_Sort()
    {
        // Steps Id, Time, Grade, Element, Type, then back to Id.
        this.sortBy = (SortBy)(((int)this.sortBy + 1) % SortByLength);

        this.Refresh();
    }

    /// <summary>
    /// Changes only the in-memory flags; player library records are not touched.
    /// </summary>
    public void OnPressHold_AllOpen()
    {
        foreach (Data data in this.dataList)
        { data.open = true; }

        this.Refresh();
    }

    #endregion
};
