/*
 * A debug slider row that shows a value rounded to round decimal places. Reset looks up the child
 * slider and texts by path when the component is reset in the editor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugSlider : MonoBehaviour
{
	public Slider slider;
	public Text sliderText;
	public Text defaultText;

	public float minValue;
	public float maxValue;
	public float defaultValue;

	public int round = 1;

	private void Reset()
	{
		slider     = transform.Find("Slider"           ).GetComponent<Slider>();
		sliderText = transform.Find("Value"            ).GetComponent<Text  >();
		defaultText= transform.Find("DefaultButton/Text").GetComponent<Text>();
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void SetValue(float _value)
	{
		// With round 1, a value of 2.46 becomes 2.5. The slider is set to 2.5 and the F1 text
		// reads 2.5.
		_value = (float)Math.Round(_value, round);
		slider.value = _value;
		sliderText.text = _value.ToString("F" + round);
	}

	public void SetDefaultValue()
	{
		SetValue(defaultValue);
	}
}
