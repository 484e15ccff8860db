/*
 * Collects the events of one shooting run as Log entries alongside running totals, and
 * f_TerminateLog writes the summaries onto ShootingCtx. The meaning of each param slot depends on
 * the entry type. For Doon entries, param1 is the target id, param2 the target type, param3 the
 * model id, param4 the color (counted as element type), param5 the score and param6 the drop id.
 * At termination, Doon entries are tallied per element, character, target and drop, and Doon and
 * Hit scores are bucketed into a timeline of 5-second steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShootingLog : MonoBehaviour {
	private List<Log> listLog = new List<Log>();

	/// <summary>
	/// Sum of the scores passed to f_AddLogDoon and f_AddLogHit; each entry also keeps its own
	/// score in param5 for the timeline.
	/// </summary>
	public Int32 totalScore { get; private set; }
	public Int32 doonCount { get; private set; }
	public Int32 groupDoonCount { get; private set; }
	public Int32 feverCount { get; private set; }
	public Int32 skillCount { get; private set; }
	public Int32 bombChain { get; private set; }
	public Int32 comboCount { get; private set; }
	public Int32 ballCount { get; private set; }
	public Int32 ballHitCount { get; private set; }

	#region MonoBehaviour関数

	void Awake() {
		this.totalScore = 0;
		this.doonCount = 0;
		this.groupDoonCount = 0;
		this.feverCount = 0;
		this.skillCount = 0;
		this.bombChain = 0;
		this.comboCount = 0;
		this.ballCount = 0;
		this.ballHitCount = 0;
		this.listLog = new List<Log>();
	}

	#endregion

	#region

	/// <summary>
	/// _dropID goes into param6; values below 100000000, such as 0, are left out of the drop tally.
	/// </summary>
	public void f_AddLogDoon(float _time, Int32 _targetID, Int32 _targetType, Int32 _modelID, Int32 _color, Int32 _score, int _dropID) {
		this.totalScore += _score;
		this.doonCount++;
		this.f_AddLog(_time, LogType.Doon, _targetID, _targetType, _modelID, _color, _score, _dropID);
	}

	/// <summary>
	/// Hit entries add to the score and the timeline but not to doonCount or to the per-target,
	/// element and drop tallies, which read only Doon entries.
	/// </summary>
	public void f_AddLogHit(float _time, Int32 _targetID, Int32 _targetType, Int32 _modelID, Int32 _color, Int32 _score) {
		this.totalScore += _score;
		this.f_AddLog(_time, LogType.Hit, _targetID, _targetType, _modelID, _color, _score, 0);
	}

	public void f_AddLogGroupDoon(float _time, Int32 _groupID) {
		this.groupDoonCount++;
		this.f_AddLog(_time, LogType.GroupDoon, _groupID);
	}

	public void f_AddLogFever(float _time) {
		this.feverCount++;
		this.f_AddLog(_time, LogType.Fever);
	}

	public void f_AddLogSkill(float _time, Int32 _tamanekoID, int _skillID) {
		this.skillCount++;
		this.f_AddLog(_time, LogType.Skill, _tamanekoID, _skillID);
	}

	/// <summary>
	/// Keeps the highest value reported so far; lower or equal counts are ignored, so reporting the
	/// running combo on each change leaves the peak.
	/// </summary>
	public void f_AddLogComboCount(int _comboCount) {
		if(this.comboCount < _comboCount) {
			this.comboCount = _comboCount;
		}
	}

	public void f_AddLogBombChain(int _bombChain) {
		if(this.bombChain < _bombChain) {
			this.bombChain = _bombChain;
		}
	}

	/// <summary>
	/// Each call counts one ball, and a hit adds to ballHitCount as well, so ballHitCount never
	/// exceeds ballCount.
	/// </summary>
	public void f_AddLogBall(bool _hitFlag) {
		this.ballCount++;
		this.ballHitCount += _hitFlag ? 1 : 0;
	}

	//==============================================================================
	/**
	 * 記録追加
	 * @param float _time 発生時間
	 * @param LogType _type 記録の種類
	 * @param Int32 _param? 記録内容の値
	 */
	//==============================================================================
	public void f_AddLog(float _time, LogType _type, Int32 _param1 = 0, Int32 _param2 = 0, Int32 _param3 = 0, Int32 _param4 = 0, Int32 _param5 = 0, Int32 _param6 = 0) {
		listLog.Add(new Log {
			time = _time,
			type = _type,
			param1 = _param1,
			param2 = _param2,
			param3 = _param3,
			param4 = _param4,
			param5 = _param5,
			param6 = _param6
		});
	}

	public void f_TerminateLog() {
		// Summary entries use time 0 and are appended on every call, so a second call adds them
		// again. The Doon and Hit filters below skip them.
		this.f_AddLog(0.0f, LogType.ComboCount, this.comboCount);
		this.f_AddLog(0.0f, LogType.BombChain, this.bombChain);
		this.f_AddLog(0.0f, LogType.BallCount, this.ballCount, this.ballHitCount);

		ShootingCtx.score = this.totalScore;
		ShootingCtx.feverCount = this.feverCount;
		ShootingCtx.skillCount = this.skillCount;
		ShootingCtx.comboCount = this.comboCount;
		ShootingCtx.ballCount = this.ballCount;
		ShootingCtx.ballHitCount = this.ballHitCount;

		ShootingCtx.bombChainCount = this.bombChain;
		ShootingCtx.groupDoonCount = this.groupDoonCount;

		f_SetGimmickDoonCount();

		f_SetTargetDoonInfo();
		f_SetTimelineData();

		ShootingCtx.doonCount = this.doonCount;

		Debug.Log("shooting log : totalScore:" + this.totalScore +
			" doonCount:" + this.doonCount +
			" groupDoonCount" + this.groupDoonCount +
			" feverCount" + this.feverCount +
			" skillCount" + this.skillCount +
			" bombChain" + this.bombChain +
			" comboCount" + this.comboCount +
			" ballCount" + this.ballCount +
			" ballHitCount" + this.ballHitCount);
	}

	private void f_SetGimmickDoonCount()
	{
		// Counts the Doon entries whose target type in param2 is BonusModel.
		List<Log> logs = listLog.Where(_l => _l.type == LogType.Doon && _l.param2 == (Int32)ShootingDB.Target.Type.BonusModel).ToList();
		ShootingCtx.gimmickDoonCount = logs.Count;
	}

	private void f_SetTargetDoonInfo()
	{
		// Tallies keyed by element type, rebuilt character number, target id and drop id; each
		// becomes one array entry on ShootingCtx, and an empty tally gives an empty array.
		var elementDic = new Dictionary<Int32, Int32>();
		var matonekoDic = new Dictionary<Int32, Int32>();
		var targetDic = new Dictionary<Int32, Int32>();
		var dropDic = new Dictionary<Int32, Int32>();

		List<Log> logs = listLog.Where(_l => _l.type == LogType.Doon).ToList();
		for (int i = 0; i < logs.Count; i++) {
			int targetType = logs[i].param2;
			// The element and character tallies include only Normal and Neko targets, while the
			// target tally below counts every Doon entry.
			if (targetType == (int)ShootingDB.Target.Type.Normal || targetType == (int)ShootingDB.Target.Type.Neko) {
				int elementType = logs[i].param4;
				if (elementDic.ContainsKey(elementType)) {
					elementDic[elementType] ++;
				} else {
					elementDic[elementType] = 1;
				}

				// The model id's hundred-millions digit selects the kind. For kind 3 the chara id
				// is taken from the middle digits and rebuilt into the 12xxxxx00 form: 312345600
				// becomes chara 23456 and then 122345600.
				int targetKind = logs[i].param3 / 100000000;
				if (targetKind == 3) {	// キャラ
					int charaID = (logs[i].param3 % 10000000) / 100;
					int charaNum = charaID * 100 + 120000000;
					if (matonekoDic.ContainsKey(charaNum)) {
						matonekoDic[charaNum] ++;
					} else {
						matonekoDic[charaNum] = 1;
					}
				}
			}

			// ターゲット集計
			int targetKey = logs[i].param1;
			if (targetDic.ContainsKey(targetKey)) {
				targetDic[targetKey] ++;
			} else {
				targetDic[targetKey] = 1;
			}

			// ドロップアイテム集計
			if (logs[i].param6 >= 100000000) {
				int dropID = logs[i].param6;
				// A repeated drop id counts again only when its drop data exists and either
				// drop_type is not 2, or drop_value divided by 1000000 is 291. Other repeats log a
				// warning, missing data logs an error, and neither adds to the count.
				if (dropDic.ContainsKey(dropID)) {
					// 10万にゃんこは同一IDをいくつか持つため、区別する
					ProtocolQuest.DropData dropInfo = null;
					if (ShootingCtx.dropInfo != null) {
						ShootingCtx.dropInfo.TryGetValue(dropID, out dropInfo);
					}
					if (dropInfo != null) {
						if (dropInfo.drop_type == 2) {
							int charaID = dropInfo.drop_value / 1000000;
							if (charaID == 291) {
								dropDic[dropID] ++;
							} else {
								Debug.LogWarning(string.Format("Same Drop ID! DropID({0}) DropValue({1})", dropID, dropInfo.drop_value));
							}
						} else {
							dropDic[dropID] ++;
							Debug.Log(string.Format("Same Drop ID! DropID({0}) DropType({1})", dropID, dropInfo.drop_type));
						}
					} else {
						Debug.LogError(string.Format("Not Found Drop Data! DropID({0})", dropID));
					}
				} else {
					dropDic[dropID] = 1;
				}
			}
		}

		List<ProtocolQuest.ElementData> elementList = new List<ProtocolQuest.ElementData>();
		foreach (KeyValuePair<Int32, Int32> enpc in elementDic) {
			ProtocolQuest.ElementData itd = new ProtocolQuest.ElementData();
			itd.element_type = enpc.Key;
			itd.doon_count = enpc.Value;
			elementList.Add(itd);
		}
		ShootingCtx.elementDatas = elementList.ToArray();

		List<ProtocolQuest.TargetData> targetList = new List<ProtocolQuest.TargetData>();
		foreach (KeyValuePair<Int32, Int32> tnpc in targetDic) {
			ProtocolQuest.TargetData itd = new ProtocolQuest.TargetData();
			itd.target_id = tnpc.Key;
			itd.doon_count = tnpc.Value;
			targetList.Add(itd);
		}
		ShootingCtx.targetDatas = targetList.ToArray();

		List<ProtocolQuest.MatonekoData> matonekoList = new List<ProtocolQuest.MatonekoData>();
		foreach (KeyValuePair<Int32, Int32> mnpc in matonekoDic) {
			ProtocolQuest.MatonekoData imd = new ProtocolQuest.MatonekoData();
			imd.matoneko_id = mnpc.Key;
			imd.doon_count = mnpc.Value;
			matonekoList.Add(imd);
		}
		ShootingCtx.matonekoDatas = matonekoList.ToArray();

		List<ProtocolQuest.ShootingDropData> dropList = new List<ProtocolQuest.ShootingDropData>();
		foreach (KeyValuePair<Int32, Int32> dnpc in dropDic) {
			ProtocolQuest.ShootingDropData idd = new ProtocolQuest.ShootingDropData();
			idd.drop_id = dnpc.Key;
			idd.drop_count = dnpc.Value;
			dropList.Add(idd);
		}
		ShootingCtx.dropDatas = dropList.ToArray();
	}

	private void f_SetTimelineData() {
		//シューティングの最後のスライドの長さ
		float lastSlideTime = 5.0f;

		//シューティング終盤に入った時間。
		float startTime = this.gameObject.GetComponent<SceneShooting>().stageTime - lastSlideTime;
		
		List<Log> logs = listLog.Where(_l => _l.type == LogType.Doon || _l.type == LogType.Hit).ToList();

		List<ProtocolQuest.TimelineData> datas = new List<ProtocolQuest.TimelineData>();

		//スライドの段階でのスコアをタイムラインに記録する
		//Logを登録している時点では、ラストスライドに入っていない場合、その場でタイムに投げ込む。
		//ラストスライドに入ったら、すでにあるログを元に上乗せし、TimelineData型に登録する
		int scoreLog = 0;
		// startTime steps down by 5 seconds, and each boundary crossed records the score total
		// reached before the crossing entry. Example with stageTime 60 and entries at times 58, 53
		// and 41 scoring 100, 200 and 50: the entry at 58 adds 100; 53 records (55,100) and moves
		// startTime to 50; 41 records (50,300) and (45,300) and then moves it to 40.
		for(int i = 0; i < logs.Count; i++) {
			//ラストスライドの開始時間よりすこしでもシューティング開始時間が長い場合
			if(logs[i].time < startTime) {
				ProtocolQuest.TimelineData timeF = new ProtocolQuest.TimelineData();
				timeF.time = (int)startTime;
				timeF.score = scoreLog;
				datas.Add(timeF);

				//今回のログの時間から引く時間を加算する
				int x = 1;
				while(true) {
					//Log時間がshootingの開始時間-Xを引いた時間より大きい（後にある）場合
					if(logs[i].time >= startTime - (x * lastSlideTime)) {
						//レコーディング開始時間をShooting開始時間からマイナスして、処理終了
						startTime -= (x * lastSlideTime);
						break;
					}

					ProtocolQuest.TimelineData time = new ProtocolQuest.TimelineData();
					// Boundaries passed with no entry between them repeat the same running score.
					time.time = (int)(startTime - (x * lastSlideTime));
					time.score = scoreLog;
					datas.Add(time);
					x++;
				}

			}
			// The score is added only after the boundaries this entry crossed were written, so a
			// boundary never includes the entry that crossed it.
			scoreLog += logs[i].param5;
		}
		// The last boundary reached holds the full total: (40,350) in the example, or (stageTime -
		// 5, 0) when there are no Doon or Hit entries.
		ProtocolQuest.TimelineData timeEnd = new ProtocolQuest.TimelineData();
		timeEnd.time = (int)startTime;
		timeEnd.score = scoreLog;
		datas.Add(timeEnd);

		ShootingCtx.timelineDatas = datas.ToArray();
	}

	#endregion

	//==============================================================================
	//==============================================================================
	//==============================================================================
	#region 構造体・列挙型

	public class Log {
		public float time;
		public LogType type;
		public Int32 param1;
		public Int32 param2;
		public Int32 param3;
		public Int32 param4;
		public Int32 param5;
		public Int32 param6;
	}
		
	/// <summary>
	/// BombChain, ComboCount and BallCount are written by f_TerminateLog as summary entries holding
	/// the peaks and ball totals.
	/// </summary>
	public enum LogType {
		Doon,
		Hit,
		GroupDoon,
		Fever,
		Skill,
		BombChain,
		ComboCount,
		BallCount
	}

	#endregion
}
