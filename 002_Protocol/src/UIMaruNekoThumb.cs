using UnityEngine;
using Extra.UI;

/// <summary>
/// The sprite name is "MaruNeko_" plus the maruneko id (the prefix is chosen here, after
/// "TamaNeko_" and "Stage_"); an id without a sprite shows the InvalidId sprite.
/// </summary>
public class UIMaruNekoThumb : MonoBehaviour
{
    // Public

    // The library's locked entries pass UITamaNekoThumb.InvalidId (LibraryElementMaruneko.cs), so it is
    // the invalid id here too.
    public static int   InvalidId = UITamaNekoThumb.InvalidId;

    public static string ToString(int _id)
    {
        return "MaruNeko_" + _id;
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
}
