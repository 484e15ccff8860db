/*
 * Places a named anchor under the field object from a database row and reports its local
 * transform, which can be tied to another shooting object. Initialize caches the position,
 * rotation and scale in a TRS. GetTRS then resolves the parent lazily on each call and keeps that
 * result until the parent can no longer be found.
 */
using UnityEngine;

public class ShootingLocate : MonoBehaviour {
	/// <summary>
	/// Cached local transform plus the object, and the child transform within it, that the point
	/// should follow.
	/// </summary>
	public struct TRS {
		public bool valid;
		public ShootingObject parent;
		public Transform parts;
		public Vector3 position;
		public Vector3 eulerAngles;
		public Vector3 scale;
	}

	private ShootingDB.Locate locateDB;
	private TRS trs;

	//==============================================================================
	/**
	 * 初期化
	 */
	//==============================================================================
	public void Initialize(ShootingDB.Locate _locateDB, GameObject _fieldLocate) {
		locateDB = _locateDB;
		name = locateDB.locate;
		transform.parent = _fieldLocate.transform;
		transform.localPosition = new Vector3(locateDB.x, locateDB.y, locateDB.z);
		transform.localEulerAngles = new Vector3(locateDB.rotate_x, locateDB.rotate_y, locateDB.rotate_z);
		transform.localScale = new Vector3(locateDB.scale, locateDB.scale, locateDB.scale);

		trs.valid = true;
		trs.parent = null;
		trs.parts = null;
		trs.position = transform.localPosition;
		trs.eulerAngles = transform.localEulerAngles;
		trs.scale = transform.localScale;
	}

	public TRS GetTRS() {
		if(locateDB.parent_instance_id > 0) {
			// The parent id is multiplied by 100 to form the instance key passed to the object
			// manager.
			ShootingObject searchTarget = SceneShooting.objectManager.GetInstance(locateDB.parent_instance_id * 100);
			if(searchTarget != null) {
				// The parts search runs only when a parent is first found; later calls reuse the
				// cached result. If no child matches locateDB.parts, parts stays the root
				// transform.
				if(trs.parent == null) {
					trs.valid = true;
					trs.parent = searchTarget;
					Transform rootTransform = searchTarget.transform;
					trs.parts = rootTransform;
					if(locateDB.parts != "None") {
						Transform[] searchParts = rootTransform.GetComponentsInChildren<Transform>(true);
						foreach(Transform searchPart in searchParts) {
							if(searchPart.name == locateDB.parts) {
								trs.parts = searchPart;
								break;
							}
						}
					}
				}
			} else {
				// A lost parent marks the TRS invalid but keeps its position values. Locates
				// without a parent id stay valid.
				trs.valid = false;
				trs.parent = null;
				trs.parts = null;
			}
		}

		return trs;
	}
}
