using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Shop
{
	// Characters (list, sort, sale, favourites, character info, snack equip, grade-up, exp items) and their rules.
	public class CharaTests
	{
		[Fact]
		public void CharacterListSortsSellsAndSavesFavourites()
		{
			ShopWorld.Login();
			PopupCharaList list = GeneralRoot.chara.popupCharaList;
			// The map's left button opens the list.
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.Same(list, GeneralRoot.popup.currentPopup);
			Assert.Equal(PlayerData.dicCharacter.Count, list.GetCharacterList().Count);
			// The sort button steps from the saved order (newness) to level.
			list.OnClickSort();
			Assert.Equal(list.GetCharacterList().Select(_c => _c.level).OrderByDescending(_l => _l), list.GetCharacterList().Select(_c => _c.level));
			Func<int, RefreshItemChara> row = _index => list.scrollView.layoutGroupItem.elements.Single(_e => _e.index == _index).GetComponent<RefreshItemChara>();
			// The first row's level (10 or more) draws every digit.
			int top = list.GetCharacterList()[0].level;
			Assert.True(top >= 10);
			Assert.Equal(top.ToString(), GameWorld.Drawn(row(0).widgets.GetComponent<global::Extra.UI.ImageValue>("SelectElement/Panel/Lv/Value")));

			// Sale mode, the list dragged to its end: its last character, a favourite, is refused, the one above is picked, priced and sold.
			list.OnClickSwitchSale(true);
			GameWorld.Drag(list.scrollView.layoutGroupItem.scrollRect, Vector2.zero);
			List<PlayerData.CharacterInfo> shown = list.GetCharacterList();
			PlayerData.CharacterInfo favourite = shown[shown.Count - 1], sold = shown[shown.Count - 2];
			Assert.True(favourite.favorite && !sold.favorite);
			Assert.Equal(favourite.name, GameWorld.Text(row(shown.Count - 1).widgets, "SelectElement/Panel/Name"));
			row(shown.Count - 1).OnClickCharacter();
			row(shown.Count - 2).OnClickCharacter();
			Assert.Equal(1, list.GetSelectSaleCount());
			Assert.Equal(PlayerData.f_ConvertCommaSeparate(sold.charaDB.sale_coin), GameWorld.Text(list.widgets, "SaleInfo/Coin/SubHead/Text"));
			int coin = PlayerData.player.coin, count = PlayerData.dicCharacter.Count;
			ShopWorld.Reply<ProtocolChara.RecvSale>(ProtocolChara.MsgType_Sale, list.OnClickSaleYes);
			Assert.False(PlayerData.dicCharacter.ContainsKey(sold.serial));
			Assert.Equal(coin + sold.charaDB.sale_coin, PlayerData.player.coin);
			Assert.Equal(count - 1, list.GetCharacterList().Count);

			// A favourite changed on the list goes to the server, as the only change, when the list is left.
			PlayerData.CharacterInfo flip = PlayerData.dicCharacter.Values.First();
			flip.favorite = !flip.favorite;
			var recv = ShopWorld.Reply<ProtocolChara.RecvFavorite>(ProtocolChara.MsgType_Favorite, () => GameWorld.Tap(GeneralRoot.hud.leftButton.button));
			Assert.Equal(new[] { flip.serial + ":" + flip.favorite }, recv.charaInfos.Select(_c => _c.serial + ":" + _c.favorite));
			Assert.Equal("WorldRoot", GeneralRoot.popup.currentPopup.popupName);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void CharacterInfoEquipsASnackAndGradesUp()
		{
			ShopWorld.Login();
			PopupCharaInfo info = GeneralRoot.chara.popupCharaInfo;
			PopupEquipItem equip = GeneralRoot.chara.popupEquipItem;
			// A character that grades up, its first snack slot empty and the snack it asks for held, its slots listed last first.
			PlayerData.CharacterInfo chara = PlayerData.dicCharacter.Values.First(_c => _c.character_id == 110001001);
			chara.set_oyatsu_data.First(_s => _s.position == 1).status = 0;
			chara.set_oyatsu_data = chara.set_oyatsu_data.Reverse().ToArray();
			chara.f_CalculateParam();
			int snack = chara.gradeDB.ItemID[0], need = chara.gradeDB.ItemCount[0];
			PlayerData.f_GetOyatsuInfo(snack).oyatsu_count = need + 2;

			PopupCharaInfo.OpenCharaInfo(chara.serial);
			// The first slot shows its own snack, ready to equip.
			Assert.Equal(snack, info.widgets.GetComponent<UIItemThumb>("Items/Item.1/UIItemThumb").id);
			Assert.True(info.widgets.GetGameObject("Items/Item.1/Plus").activeSelf);
			ShopWorld.Reply<ProtocolChara.RecvEquipItem>(ProtocolChara.MsgType_EquipItem, () =>
			{
				info.OnClick_Oyatsu(new GameObject("Item.1"));
				Assert.Same(equip, GeneralRoot.popup.currentPopup);
				GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			});
			Assert.True(PlayerData.f_GetCharacterInfo(chara.serial).set_oyatsu_data.First(_s => _s.position == 1).equip);
			Assert.Equal(2, PlayerData.f_GetOyatsuCount(snack));
			Assert.Same(info, GeneralRoot.popup.currentPopup);

			int coin = PlayerData.player.coin, cost = chara.gradeDB.coin, next = chara.gradeDB.gradeup_character_id;
			info.OnClick_GradeUp();
			Assert.Equal((coin - cost).ToString(), GameWorld.Text(info.dialogGradeUp.widgets, "TotalCoin/CoinAfter/Text"));
			ShopWorld.Reply<ProtocolChara.RecvGradeUp>(ProtocolChara.MsgType_GradeUp, info.dialogGradeUp.OnClickGradeUpYes);
			PlayerData.CharacterInfo after = PlayerData.f_GetCharacterInfo(chara.serial);
			Assert.Equal(next, after.character_id);
			Assert.Equal(coin - cost, PlayerData.player.coin);
			Assert.DoesNotContain(after.set_oyatsu_data, _s => _s.equip);
			// Once the grade-up has played, the new name is typed out and the result opens; its back, then the info's, lead to the map.
			Assert.True(GameWorld.Run(() => info.GetComponentsInChildren<global::Extra.UI.TextTypeWriter>(true).Any(_w => _w.isFinish && _w.text.text == after.name)));
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "GradeUpResult"));
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.Same(info, GeneralRoot.popup.currentPopup);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "WorldRoot"));

			// A favourite changed on the info goes to the game's server when it is left (here none answers), not to the offline replies.
			PopupCharaInfo.OpenCharaInfo(after.serial);
			var favourite = info.widgets.GetComponent<global::Extra.UI.ToggleEx>("Favorite");
			favourite.isOn = !favourite.isOn;
			info.OnClick_Favorite();
			Singleton<NetworkManager>.Instance.useMockServer = false;
			NetworkManager.apiConnectURL = StartTests.DeadServer();
			Assert.False(ShopWorld.Reply<ProtocolChara.RecvFavorite>(ProtocolChara.MsgType_Favorite, () => GameWorld.Tap(GeneralRoot.hud.leftButton.button)).httpSuccess);
			Assert.Equal(new[] { "Set Favorite Error." }, GameWorld.Errors);
		}

		[Fact]
		public void CharacterStatsFollowLevelSnacksAndStageBonus()
		{
			ShopWorld.Login();
			Func<int, int, PlayerData.CharacterInfo> make = (_id, _level) =>
			{
				var _c = new PlayerData.CharacterInfo { character_id = _id, level = _level, set_oyatsu_data = new[] { new PlayerData.SetOyatsu { position = 1, status = 1 }, new PlayerData.SetOyatsu { position = 2 } } };
				_c.exp = CharacterDB.f_GetExpTableByTypeLevel(1, _level).total_exp + 5;
				_c.f_CalculateParam();
				return _c;
			};
			PlayerData.CharacterInfo low = make(110002001, 1), high = make(110002001, 11);
			CharacterDB.ParameterBase pBase = CharacterDB.f_GetParameterBaseById(110002001);
			CharacterDB.Parameter growth = CharacterDB.f_GetParameterByIdGrade(110002001, low.grade);
			float coefficient = CharacterDB.f_GetGrowTableByTypeLevel(low.charaDB.grow_type, 11).grow_coefficient;

			// Level 1 is the base; each level above adds the growth parameter times the coefficient.
			Assert.Equal(pBase.attack, low.param_attack);
			Assert.Equal(pBase.attack + growth.attack * coefficient * 10, high.param_attack, 3);
			// The 0..1000 scale maps into the range linearly, rapid fire through a cubic ease-out.
			Assert.Equal(CharacterDB.AttackMin + (CharacterDB.AttackMax - CharacterDB.AttackMin) * high.param_attack / 1000f, high.shooting.attack, 3);
			Assert.Equal(CharacterDB.RapidFireMin + (CharacterDB.RapidFireMax - CharacterDB.RapidFireMin) * global::Extra.UI.Easing.EaseOutCubic(high.param_rapid_fire / 1000f), high.shooting.rapid_fire, 3);
			Assert.Equal(5, high.now_exp);
			Assert.Equal(CharacterDB.f_GetExpTableByTypeLevel(1, 12).total_exp - CharacterDB.f_GetExpTableByTypeLevel(1, 11).total_exp, high.next_exp);
			// An equipped slot holds the grade's snack; an empty one that could be filled makes the character equippable.
			Assert.Equal(new[] { high.gradeDB.ItemID[0], 0 }, high.equips.Take(2));
			Assert.Equal(1, high.set_oyatsu_count);
			Assert.True(high.is_equip);
			// The stage's score bonus raises the attack on that stage only.
			Assert.Equal(high.shooting.attack * 1.2f, high.GetTotalAttack(101001001), 3);
			Assert.Equal(high.shooting.attack, high.GetTotalAttack(101001002));
		}

		[Fact]
		public void SortOrdersFollowTheirKeyThenTheId()
		{
			ShopWorld.Login();
			List<PlayerData.CharacterInfo> charas = PlayerData.dicCharacter.Values.ToList();
			charas[1].first_get_time = charas[0].first_get_time;
			charas[2].level = charas[3].level;
			Func<PlayerData.CharacterInfo, double>[] keys = { _c => _c.first_get_time, _c => _c.level, _c => _c.GetTotalAttack(-1), _c => _c.grade, _c => _c.favorite ? 1 : 0, _c => _c.last_use_time };
			for (int i = 0; i < keys.Length; i++)
			{
				var sorted = new List<PlayerData.CharacterInfo>(charas);
				UtilSort.SortCharacter(sorted, (UtilSort.CharacterSortType)i);
				Assert.Equal(charas.OrderByDescending(keys[i]).ThenBy(_c => _c.character_id).Select(_c => _c.serial), sorted.Select(_c => _c.serial));
			}

			List<PlayerData.OyatsuInfo> snacks = PlayerData.dicOyatsu.Values.ToList();
			var expected = new Dictionary<UtilSort.OyatsuSortType, IEnumerable<PlayerData.OyatsuInfo>>
			{
				{ UtilSort.OyatsuSortType.Newness, snacks.OrderByDescending(_o => _o.first_get_time).ThenBy(_o => _o.oyatsu_id) },
				{ UtilSort.OyatsuSortType.ID, snacks.OrderBy(_o => _o.oyatsu_id) },
				{ UtilSort.OyatsuSortType.Update, snacks.OrderByDescending(_o => _o.last_update_time).ThenBy(_o => _o.oyatsu_id) },
				{ UtilSort.OyatsuSortType.RareUp, snacks.OrderByDescending(_o => _o.itemDB.rare).ThenByDescending(_o => _o.oyatsu_id) },
				{ UtilSort.OyatsuSortType.RareDown, snacks.OrderBy(_o => _o.itemDB.rare).ThenBy(_o => _o.oyatsu_id) },
			};
			foreach (var pair in expected)
			{
				var sorted = new List<PlayerData.OyatsuInfo>(snacks);
				UtilSort.SortOyatsu(sorted, pair.Key);
				Assert.Equal(pair.Value.Select(_o => _o.oyatsu_id), sorted.Select(_o => _o.oyatsu_id));
			}
		}

		[Fact]
		public void ExpItemUseLevelsUpToThePlayersCapAndSendsWhatWasUsed()
		{
			ShopWorld.Login();
			PopupExpItemUse use = GeneralRoot.chara.popupExpItemUse;
			PlayerData.CharacterInfo chara = PlayerData.dicCharacter.Values.First();
			int exp = chara.exp;
			PlayerData.f_GetItemInfo(220100001).item_count = 1000;
			int cap = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level).max_character_level;
			int maxExp = CharacterDB.f_GetExpTableByTypeLevel(chara.charaDB.exp_type, cap + 1).total_exp - 1;

			PopupExpItemUse.OpenExpItemUse(chara.serial);
			var slot = new GameObject("Item.1");
			// A press uses one item at once; held, it repeats until the exp reaches the cap, which stops it.
			use.OnDown_Item(slot);
			Assert.Equal(CharacterDB.f_GetExpTableByTypeTotalExp(chara.charaDB.exp_type, exp + 100).level.ToString(), GameWorld.Text(use.widgets, "UITamaNekoThumbLevel/Text"));
			Assert.True(GameWorld.Run(() => !use.widgets.GetComponent<UnityEngine.UI.Button>("Items/Item.1/Button").interactable, 60f));
			Assert.Equal(cap.ToString(), GameWorld.Text(use.widgets, "UITamaNekoThumbLevel/Text"));
			use.OnUp_Item(slot);

			// Leaving sends the items used; the reply is applied and the popup closes.
			ShopWorld.Reply<ProtocolItem.RecvUseExpItem>(ProtocolItem.MsgType_UseExpItem, () => GameWorld.Tap(GeneralRoot.hud.leftButton.button));
			Assert.Equal(maxExp, PlayerData.f_GetCharacterInfo(chara.serial).exp);
			Assert.Equal(cap, PlayerData.f_GetCharacterInfo(chara.serial).level);
			Assert.Equal(1000 - (maxExp - exp + 99) / 100, PlayerData.f_GetItemCount(220100001));
			Assert.Equal("WorldRoot", GeneralRoot.popup.currentPopup.popupName);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
