/*
 * Tips window: Open shows the window with a drawn tip, and while it is open Update draws a new one
 * every tipsDispTime seconds once TipsDB has loaded. Tips are drawn by weight among those whose
 * level range covers the saved user level, where a max_level of 0 means no upper limit.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralTips : MonoBehaviour {

	[Header("Widgets")]
	public PopupWindow window;
	public Text title;
	public TextTypeWriter message;
	public GameObject icons;
	public ImageAtlas itemThumb;

	/// <summary>
	/// Static, so the no-repeat rule spans all instances.
	/// </summary>
	static int lastTipsId = 0;
	static float tipsDispTime = 7.0f;
	float timer = 0;

	void Start () {
	}

	void Update () {
		if (window.isOpened) {
			timer += Time.deltaTime;
			// While TipsDB is loading the timer keeps counting, so a new tip appears as soon as
			// loading ends; UpdateMessage resets it.
			if (timer >= tipsDispTime && !TipsDB.Instance.isLoading) {
				int tipsId = LotTipsId(GetUserLevel());
				UpdateMessage(tipsId);
			}
		}
	}

	public void Open() {
		window.Open();
		int tipsId = LotTipsId(GetUserLevel());
		UpdateMessage(tipsId);
	}
	public void Close() {
		window.Close(true);
	}

	int GetUserLevel() {
		// Falls back to level 1 when nothing was saved.
		int userLevel = SaveData.f_GetInt("Login.LastUserLevel", 1);
		return userLevel;
	}
	
	int LotTipsId(int _level) {
		int lotTipsId = 1001;
		// Tips that can be drawn: a tip other than the last is sought only when there are two or more.
		int candidates;
		do {
			ReadOnlyCollection<TipsDB.Tips> tipsTable = TipsDB.tipsTable;
			int total = 0;
			candidates = 0;
			foreach (var tips in tipsTable) {
				if (tips.min_level <= _level) {
					if (tips.max_level == 0 || tips.max_level >= _level) {
						total += tips.weight;
						if (tips.weight > 0) candidates++;
					}
				}
			}
			// Weighted draw: with weights 3, 0 and 2 the total is 5, rnd 0 to 2 picks the first
			// tip and 3 or 4 the third. A zero-weight tip never wins because it does not raise the
			// running total.
			int rnd = Random.Range(0, total);
			total = 0;
			foreach (var tips in tipsTable) {
				if (tips.min_level <= _level) {
					if (tips.max_level == 0 || tips.max_level >= _level) {
						total += tips.weight;
						if (rnd < total) {
							lotTipsId = tips.tips_id;
							break;
						}
					}
				}
			}
		} while (lotTipsId == lastTipsId && candidates > 1);
		
		lastTipsId = lotTipsId;
		return lotTipsId;
	}

	void UpdateMessage(int _id) {
		TipsDB.Tips tipsInfo = TipsDB.GetTipsByTipsID(_id);
		TipsDB.Localize localize = TipsDB.f_GetLocalizeById(_id);
		title.text = localize.title;
		message.Write(localize.text);
		timer = 0;

		// The icons stay hidden unless the tip names an item.
		icons.SetActive(false);
		if (tipsInfo.item_id != 0) {
			icons.SetActive(true);
			itemThumb.gameObject.SetActive(true);
			itemThumb.Change( UIItemThumb.ToString(tipsInfo.item_id) );
		}
	}
}
