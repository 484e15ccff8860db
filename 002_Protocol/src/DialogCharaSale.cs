/*
 * A sale confirmation dialog. Open stores the serials and fills up to ten unit slots with a
 * thumbnail and level. It sums each character's sale coin and medal, then shows the current and
 * resulting totals before opening the dialog.
 */
using UnityEngine;

public class DialogCharaSale: MonoBehaviour
{
	public DialogBase dialog;
	public WidgetAccessor widgets;

	private int[] saleSerials;

	//==================================================

	public void Open(int[] _serials)
	{
		saleSerials = _serials;
		SetInfo();
		dialog.Open();
	}

	public void Close()
	{
		dialog.Close();
	}

	//==================================================

	private void SetInfo()
	{
		int coin = 0;
		int medal = 0;
		bool isRare = false;
		// There are ten fixed slots. Slots beyond the serial count are hidden, and serials past
		// the tenth are neither shown nor added to the totals.
		for (int i = 0; i < 10; i++)
		{
			string widgetkey = string.Format("Units/Unit{0}", i + 1);
			widgets.SetActive(widgetkey, (i < saleSerials.Length));
			if (i < saleSerials.Length)
			{
				PlayerData.CharacterInfo characterinfo = PlayerData.f_GetCharacterInfo(saleSerials[i]);

				coin += characterinfo.charaDB.sale_coin;
				medal += characterinfo.charaDB.sale_medal;

				// The Rare marker shows if any listed character has a grade above 1.
				if (characterinfo.charaDB.grade > 1)
				{
					isRare = true;
				}

				UITamaNekoThumb thumb = widgets.GetComponent<UITamaNekoThumb>(widgetkey + "/UITamaNekoThumb");
				thumb.id = characterinfo.character_id;
				widgets.SetText(widgetkey + "/UITamaNekoThumbLevel/Text", characterinfo.level.ToString());
			}
		}

		widgets.SetActive("Rare", isRare);

		// The {0:#,0} format groups thousands, so 12345 becomes 12,345 with the current culture's
		// separator.
		widgets.SetText("Coin/CoinBefore/Text", string.Format("{0:#,0}", PlayerData.player.coin));
		widgets.SetText("Coin/CoinAfter/Text", string.Format("{0:#,0}", (PlayerData.player.coin + coin)));
		widgets.SetText("Medal/MedalBefore/Text", string.Format("{0:#,0}", PlayerData.player.medal));
		widgets.SetText("Medal/MedalAfter/Text", string.Format("{0:#,0}", (PlayerData.player.medal + medal)));
	}
}
