/*
 * Reveals gacha results one by one. OpenGachaResult stores the prize and bonus arrays on the
 * registered popup and sets initResult, so Open rebuilds the elements only when a new result has
 * arrived. Opened starts ShowResult, which waits for any foreground fade, opens each element in
 * turn, and the first time a new character appears shows dialogNew before moving on. Input and the
 * left button stay disabled until every element has been shown. Close destroys the elements, and
 * Closed fires onClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class PopupGachaResult : PopupBase
{
	[SerializeField] public SceneGacha sceneGacha;
	[Header("Widgets")]
	[SerializeField] public PopupWindow window;
	[SerializeField] public WidgetAccessor widgets;
	[Header("Dialog")]
	[SerializeField] public DialogGachaNewCharacter dialogNew;

	// コールバック
	public UnityEvent onClosed = new UnityEvent();

	// 表示情報
	private bool initResult = false;
	private int showIndex = 0;

	// ガチャデータ
	private ProtocolGacha.GachaPrize[] gachaPrize = null;
	private ProtocolGacha.GachaPrize[] gachaBonus = null;
	private ProtocolGacha.GachaPrize[] gachaAll = null;
	private bool presentBox = false;
	private int gachaID = 0;
	private GameObject objectParent = null;
	private GameObject objectPrefab = null;
	private GachaResultElement[] resultElements = null;

	// 開く
	public static void OpenGachaResult(ProtocolGacha.GachaPrize[] _prize, ProtocolGacha.GachaPrize[] _bonus, bool _presentBox)
	{
		var popup = GeneralRoot.popup.Find("GachaResult") as PopupGachaResult;
		if(popup != null)
		{
			popup.initResult = true;
			// showIndex is set back to 0 by InitResult when Open runs.
			popup.showIndex = -1;
			popup.gachaPrize = _prize;
			popup.gachaBonus = _bonus;
			popup.presentBox = _presentBox;
			GeneralRoot.popup.PushOpen("GachaResult");
		}
	}

	// 開く
	public override void Open()
	{
		base.Open();
		if(initResult == true)
		{
			InitResult();
		}

		window.Open();
	}

	// 開いたとき
	public override void Opened()
	{
		StartCoroutine(ShowResult());
	}

	// 閉じる
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		window.Close(_quick);
		DestroyElement();
	}

	// 閉じたとき
	public override void Closed()
	{
		onClosed.Invoke();
	}

	// ボタン左
	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	// 結果表示内容初期化
	private void InitResult()
	{
		initResult = false;
		leftButton.interactable = false;
		SetButtons();

		objectParent = widgets.GetGameObject("Rewards");
		objectPrefab = widgets.GetGameObject("Prefab/Reward");

		List<ProtocolGacha.GachaPrize> prizes = new List<ProtocolGacha.GachaPrize>();
		// Both arrays must be non-null, since List.AddRange throws on null. Prizes come before
		// bonuses, so the gachaAll index matches the resultElements index.
		prizes.AddRange(gachaPrize);
		prizes.AddRange(gachaBonus);
		gachaAll = prizes.ToArray();

		// 古い表示要素を削除して作り直し
		DestroyElement();
		// Old elements are destroyed before new ones are created, so a repeated result does not
		// leave stale rows.
		CreateElement();

		// カウントを戻す
		showIndex = 0;
		widgets.SetActive("MessagePresent", false);
	}

	// 結果表示
	private IEnumerator ShowResult()
	{
		// 操作を無効化
		blocksRaycasts = false;

		// フェード待ち
		while(GeneralRoot.foreground.isFadeNow == true)
		{
			yield return new WaitForEndOfFrame();
		}

		// 結果表示
		List<int> _listNewChara = new List<int>();
		bool _wait = false;
		// resultElements has one entry per gachaAll entry, because CreateElement builds it from
		// gachaAll.
		while(showIndex < resultElements.Length)
		{
			var prize = gachaAll[showIndex];

			// 結果表示
			_wait = true;
			// The element's completion callback clears _wait, and the coroutine polls it once per
			// frame.
			resultElements[showIndex].Open(() => { _wait = false; });
			while(_wait == true)
			{
				yield return new WaitForEndOfFrame();
			}

			// 取得したのが初交換なら見せる
			if(prize.isNew == true && prize.isChara == true && _listNewChara.Contains(prize.id) == false)
			{
				// Tracking shown IDs means a character won several times in one pull gets the
				// new-character dialog only once.
				_listNewChara.Add(prize.id);
				_wait = true;
				dialogNew.Open(prize.id, prize.count, true, () => { _wait = false; });
				while(_wait == true)
				{
					yield return new WaitForEndOfFrame();
				}
			}

			// 次
			yield return new WaitForSeconds(0.1f);
			// A 0.1-second pause separates each reveal from the next.
			++showIndex;
		}

		// 操作を有効化
		blocksRaycasts = true;
		// Closing is allowed only after the whole sequence has finished.
		leftButton.interactable = true;
		SetButtons();

		// 景品BOXメッセージ表示
		if(presentBox == true)
		{
			widgets.SetActive("MessagePresent", true);
		}
	}

	// 要素生成
	private void CreateElement()
	{
		// With no prizes at all an empty set is created.
		if(gachaAll.Length <= 0)
		{
			resultElements = new GachaResultElement[0];
			return;
		}

		resultElements = new GachaResultElement[gachaAll.Length];
		for(int i = 0; i < gachaAll.Length; ++i)
		{
			var prize = gachaAll[i];
			var e = GameObject.Instantiate<GameObject>(objectPrefab);
			// The "(Clone)" suffix is replaced with the index, so element 3 from "Reward" becomes
			// "Reward3".
			e.name = e.name.Replace("(Clone)", i.ToString());
			e.SetActive(true);
			e.transform.SetParent(objectParent.transform);
			e.transform.localScale = Vector3.one;
			e.transform.localPosition = Vector3.zero;
			var component = e.GetComponent<GachaResultElement>();
			component.Init(prize.isChara, prize.id, prize.count, prize.isNew, prize.isBonus);
			resultElements[i] = component;
		}
	}

	// 要素削除
	private void DestroyElement()
	{
		// Setting the array to null after destroying makes repeated calls harmless; it runs from
		// both Close and InitResult.
		if(resultElements != null)
		{
			for(int i = 0; i < resultElements.Length; ++i)
			{
				if(resultElements[i] != null)
				{
					GameObject.Destroy(resultElements[i].gameObject);
				}
			}
			resultElements = null;
		}
	}
}
