/*
 * An empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	public class ImageTiledAlignment : MonoBehaviour {
	}
}
