/*
 * Shows a stage thumbnail whose sprite is looked up by "Stage_" followed by the id. Frame 1 is
 * used when that sprite is found; otherwise the sprite named for InvalidId is shown with frame 0.
 */
using UnityEngine;
using Extra.UI;

public class UIStageThumb : MonoBehaviour
{
    // Public

    public static int   InvalidId = 100000000;

    public static string ToString(int _id)
    {
        return "Stage_" + _id;
    }

    public int          id                  { get { return m_id; } set { SetById(value); } }
    public Color        color               { get { return thumbnail.image.color; } set { thumbnail.image.color = value; } }
    /// <summary>
    /// Disabled is read back from the tint, so any colour other than exact grey reads as enabled.
    /// </summary>
    public bool         disabled            { get { return color == Color.grey; } set { color = value ? Color.grey : Color.white; } }
    public ImageAtlas   thumbnail;
    public ImageList    frame;

    // Private

    private int     m_id;

    void Start()
    {
    }

    public void SetById(int _id)
    {
        // The requested id is kept even when the fallback sprite is shown.
        m_id = _id;
        if (thumbnail.Change(ToString(m_id)) == true)
        {
            frame.Change(1);
        }
        else
        {
            thumbnail.Change(ToString(InvalidId));
            frame.Change(0);
        }
    }
}
