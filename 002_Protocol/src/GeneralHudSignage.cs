/*
 * Scrolling ticker: Update moves the text left at speed units per second. Once the text is its
 * full preferred width past the left edge, SetMessage puts the next queued message at the
 * container's right edge. The queue keeps its last message, so that message repeats until more are
 * added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GeneralHudSignage : MonoBehaviour {

	public GeneralHud hud;

	[Header("Widgets")]
	public Text message;

	public float speed = 100.0f;

	private List<string> listMessage = new List<string>();

	public bool display {
		get {
			return gameObject.activeSelf;
		}
		set {
			gameObject.SetActive(value);
		}
	}

	void Start () {
		display = true;
	}
	
	void Update () {
		Vector2 pos = message.transform.GetComponent<RectTransform>().anchoredPosition;
		pos.x -= Time.deltaTime * speed;
		if (pos.x < -message.preferredWidth) {
			SetMessage();
		} else {
			message.transform.GetComponent<RectTransform>().anchoredPosition = pos;
		}
	}
	
	public void ClearMessage() {
		listMessage.Clear();
	}
	
	/// <summary>
	/// Whether to start is decided once, from whether the queue was empty before this batch, so a
	/// message already scrolling is not cut off.
	/// </summary>
	public void AddMessage(string[] _messages) {
		bool isStart = false;
		if (listMessage.Count < 1) isStart = true;
		for (int i = 0; i < _messages.Length; i++) {
			AddMessage(_messages[i], false);
		}
		if (isStart) SetMessage();
	}

	public void AddMessage(string _message, bool _isCheckStart = true) {
		bool isStart = false;
		if (_isCheckStart && listMessage.Count < 1) isStart = true;
		listMessage.Add(_message);
		if (isStart) SetMessage();
	}
	
	void SetMessage() {
		if (listMessage.Count < 1) return;
		message.text = listMessage[0];
		// The last message stays queued so the ticker always has text to repeat.
		if (listMessage.Count > 1) {
			listMessage.RemoveAt(0);
		}
		Vector2 pos = message.transform.GetComponent<RectTransform>().anchoredPosition;
		pos.x = transform.GetComponent<RectTransform>().sizeDelta.x;
		message.transform.GetComponent<RectTransform>().anchoredPosition = pos;
	}
}
