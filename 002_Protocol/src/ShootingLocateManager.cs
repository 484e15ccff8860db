/*
 * Builds locate objects from every database row under this object, indexes them by name, and
 * groups names starting with "lane" by their first five characters. GetLocate turns a name and
 * lane id into a TRS. Lanes of three or more points follow a Catmull-Rom curve; shorter lanes
 * follow a straight line. In both cases the z rotation is turned to face along the path in the xy
 * plane.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootingLocateManager : MonoBehaviour {
	public ShootingLocate tempLocate;

	private Dictionary<string, ShootingLocate> locateList = new Dictionary<string, ShootingLocate>();
	private Dictionary<string, List<ShootingLocate>> laneList = new Dictionary<string, List<ShootingLocate>>();

	//==============================================================================
	/**
	 * 初期化
	 */
	//==============================================================================
	public void Initialize() {
		ShootingDB.Locate[] locateDBs = ShootingDB.f_GetLocateArrayAll();
		foreach(ShootingDB.Locate locateDB in locateDBs) {
			// Each copy reparents itself under this object, so the child search below finds these
			// copies along with any locates already placed here.
			ShootingLocate locate = (ShootingLocate)GameObject.Instantiate(tempLocate);
			locate.Initialize(locateDB, gameObject);
		}

		ShootingLocate[] locates = gameObject.GetComponentsInChildren<ShootingLocate>(true);
		foreach(ShootingLocate locate in locates) {
			// A later locate with the same name replaces the earlier one. Lane points keep the
			// order GetComponentsInChildren returns, and the path runs through them in that order.
			locateList[locate.name] = locate;
			if(locate.name.Substring(0, 4) == "lane") {
				// The key is the first five characters, so "lane1" and "lane1_a" join the same
				// lane.
				string laneName = locate.name.Substring(0, 5);
				if(!laneList.ContainsKey(laneName)) {
					laneList[laneName] = new List<ShootingLocate>();
				}
				laneList[laneName].Add(locate);
			}
		}
	}

	private ShootingLocate.TRS GetTRS(string _locate) {
		if(locateList.ContainsKey(_locate)) {
			return locateList[_locate].GetTRS();
		}

		Debug.LogError("locate name not found :" + _locate);
		// Returns a default TRS with valid false, a null parent, and zero position and scale.
		return (new ShootingLocate.TRS {});
	}

	private ShootingLocate.TRS GetLaneTRS(string _locate, float _lane_ratio) {
		List<ShootingLocate> laneTRSs = laneList[_locate];
		ShootingLocate.TRS locate = new ShootingLocate.TRS();

		// With one or two points, the lane is the segment from the first point to the last; a
		// single point gives the same TRS at any ratio.
		if(laneTRSs.Count > 2) {
			locate = CalcLaneCurve(laneTRSs, _lane_ratio);
		} else {
			ShootingLocate.TRS firstTRS = laneTRSs[0].GetTRS();
			ShootingLocate.TRS lastTRS = laneTRSs[laneTRSs.Count - 1].GetTRS();
			Vector3 pos = lastTRS.position - firstTRS.position;
			locate.valid = true;
			locate.parent = firstTRS.parent;
			locate.parts = firstTRS.parts;
			locate.position = Vector3.Lerp(firstTRS.position, lastTRS.position, _lane_ratio);
			locate.eulerAngles = Vector3.Lerp(firstTRS.eulerAngles, lastTRS.eulerAngles, _lane_ratio);
			// Adds the direction of the path to the z rotation: a first point at (0,0) and a last
			// point at (0,5) add 90 degrees.
			locate.eulerAngles += new Vector3(0.0f, 0.0f, Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg);
			locate.scale = Vector3.Lerp(firstTRS.scale, lastTRS.scale, _lane_ratio);
		}

		return locate;
	}

	private ShootingLocate.TRS CalcLaneCurve(List<ShootingLocate> _ltrs, float _lane_ratio) {
		//ロケート間数の処理
		//ロケート毎のラインの割合
		float rblc = (1.0f / (float)(_ltrs.Count - 1));
		//ラインの割合からロケート間からの切り捨て整数で導かれる位置
		int nr = (int)(_lane_ratio / rblc);
		//次のロケートまでの割合
		float mu = (_lane_ratio - (rblc * (float)nr)) / rblc;


		//計算に使用するロケートTRSの位置計算
		//2点前
		int tbp = nr - 1;
		//1点前の点
		int bp = nr;
		//次の点
		int ap = nr + 1;
		//2点後の点
		int bb = nr + 2;

		// Example with five points: each span covers 0.25, so ratio 0.6 gives nr 2 and mu 0.4,
		// using points 1 through 4. Outer indices are clamped, so ratio 0 uses points 0,0,1,2, and
		// ratio 1 gives nr 4 and reuses point 4.
		tbp = (tbp < 0) ? 0 : tbp;
		ap = (ap >= _ltrs.Count) ? bp : ap;
		bb = (bb >= _ltrs.Count) ? ap : bb;

		ShootingLocate.TRS tbpTRS = _ltrs[tbp].GetTRS();
		ShootingLocate.TRS bpTRS = _ltrs[bp].GetTRS();
		ShootingLocate.TRS apTRS = _ltrs[ap].GetTRS();
		ShootingLocate.TRS bbTRS = _ltrs[bb].GetTRS();
		ShootingLocate.TRS locate = new ShootingLocate.TRS();

		locate.valid = true;
		locate.parent = bpTRS.parent;
		locate.parts = bpTRS.parts;
		Vector3 tanPos;
		locate.position = CalcCatmullRom(tbpTRS.position,
		                                 bpTRS.position,
		                                 apTRS.position,
		                                 bbTRS.position,
		                                 mu,
		                                 out tanPos);
		locate.eulerAngles = Vector3.Lerp(bpTRS.eulerAngles, apTRS.eulerAngles, mu);
		locate.eulerAngles += new Vector3(0.0f, 0.0f, Mathf.Atan2(tanPos.y, tanPos.x) * Mathf.Rad2Deg);
		locate.scale = Vector3.Lerp(bpTRS.scale, apTRS.scale, mu);

		return locate;
	}

	private Vector3 CalcCatmullRom(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, float _t, out Vector3 _tangent) {
		// Uniform Catmull-Rom in polynomial form: the result equals _p1 at t 0 and _p2 at t 1,
		// while _p0 and _p3 only shape the curve. The tangent is its derivative.
		Vector3 a = 0.5f * (2.0f *  _p1                                  );
		Vector3 b = 0.5f * (-_p0               +  _p2                    );
		Vector3 c = 0.5f * ( 2.0f * _p0 - 5.0f * _p1 + 4.0f * _p2  -  _p3);
		Vector3 d = 0.5f * (-_p0        + 3.0f * _p1 - 3.0f * _p2  +  _p3);

		Vector3 pos = a + (b * _t) + (c * _t * _t) + (d * _t * _t * _t);

		_tangent = b + (2 * c * _t) + (3 * d * _t * _t);
		return pos;
	}

	public int GetLaneID(string _name) {
		// "-" (the referencing object's position, see ShootingSequence.CalcTargetPosition) and
		// other names shorter than "laneN" have no lane: 0.
		if(_name.Length > 4 && _name.Substring(0, 4) == "lane") {
			// Only the one character after "lane" is parsed, so "lane12" gives 1.
			return int.Parse(_name.Substring(4, 1));
		}

		return 0;
	}

	public ShootingLocate.TRS GetLocate(string _name, int _lane_id, float _lane_ratio = 0.0f, float _offset = 0.0f) {
		ShootingLocate.TRS locate;

		// The digit in _name is replaced by _lane_id. "lane_x" picks the lane's end (ratio 1) when
		// _lane_ratio is below 0.5 and its start otherwise; "lane_b" reads the point "laneN_b".
		if(_name.Substring(0, 4) == "lane") {
			string locateBody = "lane" + _lane_id.ToString();
			if(_name.Length > 4 && _name.Substring(4, 1) == "_") {
				//ライン指定で途中座標の場合
				string p = _name.Substring(5, 1);
				if(p == "x") {
					locate = GetLaneTRS(locateBody, (_lane_ratio < 0.5f) ? 1: 0);
				} else {
					locate = GetTRS(locateBody + "_" + p);
				}
				return locate;
			} else {
				if(_name.Length <= 5) {
					// For a bare lane name, _offset shifts the ratio; for any other name it moves
					// the position along x.
					locate = GetLaneTRS(locateBody, _lane_ratio + _offset);
					return locate;
				}
			}
		}

		// Names such as "lane1_a" fall through to a lookup of the full name.
		locate = GetTRS(_name);
		locate.position += new Vector3(_offset, 0.0f, 0.0f);

		return locate;
	}
}
