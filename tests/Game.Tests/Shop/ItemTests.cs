using System.Linq;
using Xunit;

namespace Game.Tests.Shop
{
	// The item and snack lists, a snack's detail and an exp item's detail (GeneralItem*, GeneralOyatsu*, GeneralExpItem*).
	public class ItemTests
	{
		[Fact]
		public void ItemListsOpenTheSnackAndExpItemDetails()
		{
			ShopWorld.Login();
			GeneralItem item = GeneralRoot.item;
			GeneralExpItemDetailPopupBase detail = item.generalExpItemDetail;
			PlayerData.f_GetItemInfo(230000003).item_count = 0;
			PlayerData.CharacterInfo chara = PlayerData.dicCharacter.Values.First(_c => _c.character_id == 110001001);
			chara.set_oyatsu_data.First(_s => _s.position == 1).status = 0;
			chara.f_CalculateParam();
			GeneralRoot.menu.popupMenu.OnClick_ItemList();

			// Snacks in the saved order (newness), stepped to the id order by the sort button; items with none left are not listed.
			var snacks = PlayerData.dicOyatsu.Values;
			Assert.Equal(snacks.OrderByDescending(_o => _o.first_get_time).ThenBy(_o => _o.oyatsu_id).First().oyatsu_id, item.generalItemList.GetOyatsuID(0));
			item.generalItemList.OnClickSort();
			Assert.Equal(snacks.Min(_o => _o.oyatsu_id), item.generalItemList.GetOyatsuID(0));
			Assert.Equal(-1, item.generalItemList.GetItemID(PlayerData.dicItem.Count - 1));

			// A snack's row shows its count and opens its detail: the characters whose grade asks for it in an empty slot.
			global::Extra.UI.LayoutElementEco snackRow = item.generalItemList.oyatsuScrollView.layoutGroupItem.elements[0];
			Assert.Equal("x " + PlayerData.f_GetOyatsuCount(snacks.Min(_o => _o.oyatsu_id)), GameWorld.Text(snackRow.GetComponent<GeneralItemListElementOyatsu>().widgets, "Frame/Count"));
			snackRow.GetComponent<GeneralItemListElementOyatsu>().OnClickOyatsu(snackRow);
			Assert.Same(item.generalOyatsuDetail, GeneralRoot.popup.currentPopup);
			int[] wanting = PlayerData.dicCharacter.Values.Where(_c => _c.gradeDB.gradeup_character_id > 0
				&& Enumerable.Range(0, 6).Any(_i => _c.gradeDB.ItemID[_i] == 210001001 && _c.equips[_i] == 0)).Select(_c => _c.serial).ToArray();
			Assert.Contains(chara.serial, wanting);
			Assert.Equal(wanting.OrderBy(_s => _s), Enumerable.Range(0, wanting.Length).Select(_i => item.generalOyatsuDetail.GetLocalChara(_i).serial).OrderBy(_s => _s));
			Assert.Throws<System.ArgumentOutOfRangeException>(() => item.generalOyatsuDetail.GetLocalChara(wanting.Length));
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);

			// The exp item's row opens its detail; the first character's row feeds it, and after a sort the row, now another
			// character's, does not mix the counts. The sort button brings to the first row a character below the most level that
			// the player's level allows, which has room for the item's whole exp.
			global::Extra.UI.LayoutElementEco itemRow = item.generalItemList.consumeScrollView.layoutGroupItem.elements[0];
			itemRow.GetComponent<GeneralItemListElementConsume>().OnClickConsumeItem(itemRow);
			Assert.Same(detail, GeneralRoot.popup.currentPopup);
			int stock = PlayerData.f_GetItemCount(220100001);
			var charaRow = detail.itemScrollView.layoutGroupItem.elements[0].GetComponent<GeneralExpItemDetailElementEco>();
			int maxLevel = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level).max_character_level;
			int SortToRoom(int _other)
			{
				for (int _sort = 0; _sort < 6 && (detail.GetCharacterSerial(0) == _other || PlayerData.f_GetCharacterInfo(detail.GetCharacterSerial(0)).level >= maxLevel); _sort++)
					detail.OnClickSort();
				return detail.GetCharacterSerial(0);
			}
			int first = SortToRoom(-1);
			charaRow.OnClick();
			int second = SortToRoom(first);
			Assert.NotEqual(first, second);
			charaRow.OnClick();
			Assert.Equal((stock - 2).ToString(), GameWorld.Text(detail.widgets, "UITextArea/ItemCount/Frame/Value"));
			int exp1 = PlayerData.f_GetCharacterInfo(first).exp, exp2 = PlayerData.f_GetCharacterInfo(second).exp;

			// Leaving sends one request with one use for each of the two characters.
			ShopWorld.Reply<ProtocolItem.RecvUseExpItem>(ProtocolItem.MsgType_UseExpItem, () => GameWorld.Tap(GeneralRoot.hud.leftButton.button));
			Assert.Equal(exp1 + 100, PlayerData.f_GetCharacterInfo(first).exp);
			Assert.Equal(exp2 + 100, PlayerData.f_GetCharacterInfo(second).exp);
			Assert.Equal(stock - 2, PlayerData.f_GetItemCount(220100001));
			Assert.Same(item.generalItemList, GeneralRoot.popup.currentPopup);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
