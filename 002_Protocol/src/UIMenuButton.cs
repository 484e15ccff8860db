/*
 * Holds inspector references to one menu button's widgets: the button, its icon list and three
 * badge objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIMenuButton : MonoBehaviour
{
    // Public

    [Header("Widgets")]
    public ButtonEx     button;
    public ImageList    icon;
    public GameObject   badgeBan;
    public GameObject   badgeNew;
    public GameObject   badgeSale;
}
