/*
 * Shows a character thumbnail with an element frame, an optional battle-type icon and an optional
 * grade count. The character is looked up in CharacterDB by id, and the sprite by "TamaNeko_"
 * followed by the id. SetById, which the id setter also runs, falls back to the InvalidId sprite
 * with the extras zeroed when the id equals InvalidId, the character is missing or the sprite is
 * not found. battleType and grade are null-checked at every use, while frame and thumbnail are
 * not.
 */
using UnityEngine;
using Extra.UI;

public class UITamaNekoThumb : MonoBehaviour
{
    // Public

    public static int   InvalidId = 110000000;

    public static string ToString(int _id)
    {
        return "TamaNeko_" + _id;
    }

    public int          id                  { get { return m_id; } set { SetById(value); } }
    public Color        color               { get { return thumbnail.image.color; } set { thumbnail.image.color = value; } }
    public bool         disabled            { get { return color == Color.grey; } set { color = value ? Color.grey : Color.white; } }
    public bool         displayBattleType
    {
        get
        {
            return (battleType == null) ? false : battleType.gameObject.activeSelf;
        }
        set
        {
            if (battleType != null)
            {
                battleType.gameObject.SetActive(value);
            }
        }
    }
    public bool         displayGrade
    {
        get
        {
            return (grade == null) ? false : grade.gameObject.activeSelf;
        }
        set
        {
            if (grade != null)
            {
                grade.gameObject.SetActive(value);
            }
        }
    }

    public ImageAtlas   thumbnail;
    public ImageList    frame;
    public ImageList    battleType;
    public ImageCount   grade;
    public bool         isProfile;
    public UnityEngine.UI.Text  level;

    // Private

    private int     m_id;

    void Start()
    {
    }

    public void SetById(int _id)
    {
        m_id = _id;
        if (_id == InvalidId)
        {
            SetInvalid();
        }
        else
        {
            CharacterDB.Character _character = CharacterDB.f_GetCharacterById( _id );
            // The character check comes first, so a missing record skips the sprite lookup.
            if( _character != null && thumbnail.Change(ToString(_id)) == true)
            {
                frame.Change(_character.element);
                if (battleType != null)
                {
                    battleType.Change(_character.battle_type);
                }

                if (grade != null)
                {
                    // The grade shown is the id's last decimal digit; for example, id 10234 gives
                    // grade 4.
                    grade.SetCount(_id % 10);
                }                
            }
            else
            {
                SetInvalid();
            }
        }

        // Profile mode runs after either branch and overrides it: battle type and grade reset to 0
        // and the frame switches to the entry named "Profile". The thumbnail sprite set above
        // stays as it is.
        if(isProfile == true)
        {
            if ( battleType != null )
            {
                battleType.Change(0);
            }

            if ( grade != null )
            {
                grade.SetCount(0);
            }

            frame.Change("Profile");
        }
    }

    /// <summary>
    /// Shared by both failure paths: the thumbnail switches to the InvalidId sprite, frame and
    /// battle type switch to entry 0, and the grade count is set to 0.
    /// </summary>
    private void SetInvalid()
    {
        thumbnail.Change(ToString(InvalidId));
        frame.Change(0);
        if (battleType != null)
        {
            battleType.Change(0);
        }

        if (grade != null)
        {
            grade.SetCount( 0 );
        }
    }
}
