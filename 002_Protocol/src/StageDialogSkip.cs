/*
 * Lets the player pick how many times to skip a stage, using a slider and plus, minus, min and max
 * buttons, and shows the hearts that many runs would spend. f_SetParam must run on each open: it
 * resets the count to 1 and sets the limit from the player's hearts. Each handler then changes the
 * count and calls f_UpdateInfo, which syncs the texts, buttons and slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageDialogSkip : DialogYesNo {

	public Slider slider;
	public GeneralStage stage;
	
	public Button plusButton;
	public Button minusButton;

	public Text useHeartText;
	public Text skipCountText;
	
	public int skipCount { get; private set; }
	int useHeartCount = 0;
	int maxCount = 0;

	public void f_OnClick_Add(int _count) {
		skipCount += _count;
		// Keeps the count between 1 and maxCount whatever the step size.
		skipCount = Mathf.Clamp(skipCount, 1, maxCount);
		f_UpdateInfo();
	}

	public void f_OnClick_Max() {
		skipCount = maxCount;
		f_UpdateInfo();
	}

	public void f_OnClick_Min() {
		skipCount = 1;
		f_UpdateInfo();
	}
	
	public void f_OnValueChange() {
		skipCount = (int)slider.value;
		f_UpdateInfo();
	}

	public void f_SetParam(int _stageID) {
		skipCount = 1;
		useHeartCount = stage.useHeartCount;
		// Whole runs the hearts can pay for, by integer division: e.g. 23 hearts at 5 per run
		// allow 4.
		maxCount = PlayerData.player.heart / useHeartCount;

		slider.value = skipCount;
		slider.minValue = 1;
		slider.maxValue = maxCount;

		f_UpdateInfo();
	}

	void f_UpdateInfo() {
		useHeartText.text = string.Format(LocalizeDB.f_GetLocalize("world", "SkipDialogUseNekoCanUnit"), useHeartCount * skipCount);
		skipCountText.text = string.Format(LocalizeDB.f_GetLocalize("world", "SkipDialogSkipCountUnit"), skipCount);

		plusButton.interactable = skipCount < maxCount;
		minusButton.interactable = skipCount > 1;

		slider.value = skipCount;
	}
}
