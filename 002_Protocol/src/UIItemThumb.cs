using UnityEngine;
using Extra.UI;

/// <summary>
/// The sprite name is "Item_" plus the item id (the prefix is chosen here, after "TamaNeko_" and
/// "Stage_"); an id without a sprite shows the InvalidId sprite, the empty slot.
/// </summary>
public class UIItemThumb : MonoBehaviour
{
    // Public

    // The empty-slot item (RefreshItemChara.cs and PopupCharaInfo.cs set it on empty slots).
    public static int   InvalidId = 200000000;

    public static string ToString(int _id)
    {
        return "Item_" + _id;
    }

    public int          id                  { get { return m_id; } set { SetById(value); } }
    public ImageAtlas   thumbnail;

    // Private

    private int     m_id;

    void Start()
    {
    }

    public void SetById(int _id)
    {
        m_id = _id;
        if (thumbnail.Change(ToString(m_id)) == false)
        {
            thumbnail.Change(ToString(InvalidId));
        }
    }

    public void f_SetById(int _id)
    {
        SetById(_id);
    }
}
