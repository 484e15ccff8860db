/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using Extra.UI;

public class UIShootingLife : MonoBehaviour {
}
