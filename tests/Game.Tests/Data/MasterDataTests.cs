/*
 * Loads every master DB type in MasterDBs from the CSV sheets under the repo's Assets folder and
 * checks the lookups the game makes on those tables. NewWorld resets the engine host and creates
 * the System object. AddDB then adds one DB component under System/Database in AssetLoader import
 * mode, with every sheet file whose name starts with the DB's type name. LoadAll passes each
 * sheet's text straight to Import and steps one frame, while the first test uses the parameterless
 * Import and waits for isLoading to clear. The event DBs load through Connect, and the last test
 * drives the CSV reader and the import error paths directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Master data from the shipped CSV (Assets/AssetBundles/_Meta/CSV) and the lookups on it.
public class MasterDataTests
{
	/// <summary>
	/// CallerFilePath fills _file with this source file's path at compile time, so three levels up
	/// from tests/Game.Tests/Data is the repository root whatever folder the test runner starts in.
	/// </summary>
	static string Assets([CallerFilePath] string _file = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_file), "../../../Assets")); }
	static string MasterFolder { get { return Path.Combine(Assets(), "AssetBundles/_Meta/CSV/MasterDB"); } }
	static readonly Type[] MasterDBs = { typeof(TipsDB), typeof(GameDB), typeof(PlayerDB), typeof(VipDB), typeof(ItemDB), typeof(SkillDB), typeof(CharacterDB),
		typeof(NekoDB), typeof(TourDB), typeof(StageCommonDB), typeof(StageDropDB), typeof(AchievementDB), typeof(RankingDB),
		typeof(ShootingCommonDB), typeof(BattleDB), typeof(LocalizeDB) };

	/// <summary>
	/// The pattern needs the hyphen after the DB name, so it picks only sheets such as
	/// Name-Sheet.csv, without the extension. Sorting makes the import order independent of the
	/// file system's listing order.
	/// </summary>
	static string[] SheetNames(Type _db) { return Directory.GetFiles(MasterFolder, _db.Name + "-*.csv").Select(Path.GetFileNameWithoutExtension).OrderBy(_n => _n).ToArray(); }

	// A fresh world with the engine settings the start gives: editor folder meta target, data path at the repo's Assets.
	static void NewWorld()
	{
		EngineHost.Reset(Path.Combine(Path.GetTempPath(), "game-tests-data"));
		// Set before the System object is created, so the components made next already find these
		// values.
		Application.platform = RuntimePlatform.WindowsEditor;
		Application.dataPath = Assets();
		EngineHost.CreateObject("System", typeof(SaveData), typeof(AssetLoader));
	}

	static MasterDB AddDB(Type _db)
	{
		// CreateObject returns the GameObject at that path, and GetComponent of the same type
		// recovers the added DB, cast to its MasterDB base.
		var db = (MasterDB)EngineHost.CreateObject("System/Database", _db).GetComponent(_db);
		db.importMode = MasterDB.ImportMode.AssetLoader;
		// The folder scan replaces the component's own sheet list, so the row counts below are
		// compared against exactly the files that were imported.
		db.sheetNames = SheetNames(_db).ToList();
		return db;
	}

	// Every master DB with its shipped sheets read through MasterDB.Import(name, text, Csv).
	static void LoadAll()
	{
		NewWorld();
		foreach (var t in MasterDBs)
		{
			var db = AddDB(t);
			// Each sheet's text is read from disk here and handed to Import with its name, so
			// AssetLoader does no reading in this path.
			foreach (var name in db.sheetNames) db.Import(name, File.ReadAllText(Path.Combine(MasterFolder, name + ".csv")), MasterDB.SheetFormat.Csv);
		}
		// One frame is stepped after all imports and before any test reads the tables.
		EngineHost.RunFrames(1);
	}

	[Fact]
	public void ImportThroughAssetLoaderFillsEveryShippedSheet()
	{
		NewWorld();
		var errors = new List<string>();
		// Only Error and Exception entries are collected, so warnings and Assert logs do not fail
		// this test.
		EngineHost.logged += (_t, _m) => { if (_t == LogType.Error || _t == LogType.Exception) errors.Add(_m); };
		var dbs = MasterDBs.Select(AddDB).ToList();
		// Every DB starts its load before the wait. RunUntil then steps frames until none reports
		// isLoading, or until 30 seconds of game time pass.
		dbs.ForEach(_db => _db.Import());
		Assert.True(EngineHost.RunUntil(() => dbs.All(_db => !_db.isLoading), 30f));
		Assert.Empty(errors);

		// Each sheet's rows land in the DB's List<row> field.
		foreach (var db in dbs)
			foreach (var name in db.sheetNames)
			{
				// A sheet named X-Y maps to the nested row type X+Y, the reflection name of class
				// Y inside class X, looked up in Assembly-CSharp.
				var rowType = Type.GetType(name.Replace('-', '+') + ",Assembly-CSharp");
				// The row list is found by its element type alone among the DB's private instance
				// fields. First throws if no field is a List of that row type.
				var field = db.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.First(_f => _f.FieldType == typeof(List<>).MakeGenericType(rowType));
				// Non-empty lines minus the header line: a header, three rows and a trailing blank
				// line give 4 - 1 = 3.
				int rows = File.ReadAllLines(Path.Combine(MasterFolder, name + ".csv")).Count(_l => _l != string.Empty) - 1;
				// The sheet name is the assertion message, so a failure names the sheet.
				Assert.True(rows == ((System.Collections.IList)field.GetValue(db)).Count, name);
			}
		Assert.Equal(101001, TourDB.f_GetStageDataByStageID(101001001).area_id);
		Assert.Equal(10, CharacterDB.AttackMin);
	}

	[Fact]
	public void LevelVipRankAndTerritoryRules()
	{
		LoadAll();
		// The mock player: level 25 with 3350 exp, VIP 3 with 400 points.
		Assert.Equal(25, PlayerDB.f_GetLevelTableByTotalExp(3350).level);
		// Level 25 needs a total above 3299, which still reads as level 24.
		Assert.Equal(24, PlayerDB.f_GetLevelTableByTotalExp(3299).level);
		Assert.Equal("A", PlayerDB.f_GetRankByLevel(25));
		Assert.Equal("B", PlayerDB.f_GetRankByLevel(19));
		// VIP 3 starts at 400 points, 399 stays at VIP 2, and a negative total matches no row.
		Assert.Equal(3, VipDB.GetVipByPoint(400).vip);
		Assert.Equal(2, VipDB.GetVipByPoint(399).vip);
		Assert.Null(VipDB.GetVipByPoint(-1));
		// GetAllVip returns the four rows from the highest VIP down.
		Assert.Equal(new[] { 4, 3, 2, 1 }, VipDB.GetAllVip().Select(_v => _v.vip));
		Assert.Contains("ショップリセット3回", VipDB.GetVipBonusTextByVip(3));
		// Territory grade rises with score: 9999 gives grade 1, 10000 gives grade 2 and 55000
		// gives grade 3.
		Assert.Equal(3, TourDB.f_GetStageTerritoryGradeByStageID(101001001, 55000).territory_grade);
		Assert.Equal(2, TourDB.f_GetStageTerritoryGradeByStageID(101001001, 10000).territory_grade);
		Assert.Equal(1, TourDB.f_GetStageTerritoryGradeByStageID(101001001, 9999).territory_grade);
		Assert.Equal(2, TourDB.f_GetStageTerritoryGradeNextFactoryBonusByStageIDGrade(101001001, 1).territory_grade);
		Assert.Equal(6, TourDB.f_GetStageDataArrayByAreaID(101001, 0).Length);
		Assert.Equal(3, RankingDB.GetReward(PlayerDB.f_GetRankByLevel(25)).reward_param);
		Assert.Single(RankingDB.GetKingTextDataArrayByCategory(RankingDB.KingText.Category.DAILY_CHALLENGE));
	}

	[Fact]
	public void CharacterIdArithmeticAndTables()
	{
		LoadAll();
		var c = CharacterDB.f_GetCharacterById(110001003);
		Assert.Equal(10, c.base_id);
		Assert.Equal(3, c.grade);
		Assert.Equal(3, CharacterDB.f_GetMaxGradeByBaseID(10));
		Assert.Equal(c, CharacterDB.f_GetCharacterByBaseIdGrade(10, 3));
		Assert.Equal(10, CharacterDB.f_GetParameterBaseById(110001002).character_base_id);
		Assert.Equal(110001002, CharacterDB.f_GetGradeById(110001001).gradeup_character_id);
		Assert.Equal(3, CharacterDB.f_GetExpTableByTypeTotalExp(1, 350).level);
		Assert.Null(CharacterDB.f_GetExpTableByTypeLevel(1, 99));
		// Four fixed ids, then for k = 5..30 the id 110000001 + 1000k (k = 5 gives 110005001, k =
		// 30 gives 110030001). That makes 30 ids, compared in order.
		Assert.Equal(new[] { 110001001, 110002001, 110004001, 110003001 }.Concat(Enumerable.Range(5, 26).Select(_k => 110000001 + 1000 * _k)), CharacterDB.f_GetCharacterIDByOyatsuID(210001001));
		Assert.Equal(3, SkillDB.f_GetBallStyleById(1).Count);
	}

	[Fact]
	public void MockIdsResolveInTheMasterData()
	{
		LoadAll();
		// ProtocolChara gives every character a level up to the player's (25) and reads the next level's exp.
		foreach (var row in CharacterDB.characterTable)
			for (int level = 1; level <= 25; level++)
			{
				// exp is the level's own total_exp for the row's exp type, so f_CalculateParam
				// sees the character exactly at the start of that level. That is why now_exp must
				// be 0 and next_exp positive.
				var info = new PlayerData.CharacterInfo { character_id = row.character_id, level = level,
					exp = CharacterDB.f_GetExpTableByTypeLevel(row.exp_type, level).total_exp,
					set_oyatsu_data = Enumerable.Range(1, 6).Select(_p => new PlayerData.SetOyatsu { position = _p, status = 1 }).ToArray() };
				info.f_CalculateParam();
				Assert.True(info.next_exp > 0 && info.now_exp == 0);
				Assert.InRange(info.shooting.attack, CharacterDB.AttackMin, CharacterDB.AttackMax);
			}
		// ProtocolQuest: 3 areas of 7 stages, the stage boss 101001901, and the snacks of the end reply.
		for (int i = 0; i < 21; i++)
		{
			// i runs from 0 to 20. i % 7 steps the last digits and i / 7 adds 1000 per group, so i
			// = 8 gives 101001001 + 1 + 1000 = 101002002.
			var stage = new PlayerData.StageInfo { stage_id = 101001001 + i % 7 + i / 7 * 1000, status = 2, total_score = 55000 };
			stage.f_CalculateParam();
			// The seventh id of each group (i % 7 == 6) gets grade 0 despite the score; the other
			// ids get grade 3.
			Assert.Equal(i % 7 == 6 ? 0 : 3, stage.territory_grade);
		}
		Assert.Equal(2, TourDB.f_GetStageDataByStageID(101001901).boss_stage_flg);
		foreach (int id in new[] { 210001001, 210001004, 210002004, 210003004, 210004001 })
			Assert.NotNull(ItemDB.f_GetOyatsuById(id));
		Assert.Equal((int)ItemDB.ConsumeType.Exp, ItemDB.f_GetConsumeItemById(220100001).type);
		Assert.NotNull(PlayerDB.f_GetLevelTableByLevel(26));
		Assert.True(AchievementDB.friendTable.Count >= 10);
		Assert.NotNull(BattleDB.f_GetAreaSettingDataByAreaID(201001, 9));
		Assert.Equal(5, BattleDB.f_GetAreaSettingDataArrayOnlyPlayStageByAreaID(201001).Length);
	}

	[Fact]
	public void LocalizeAndMissionTexts()
	{
		LoadAll();
		Assert.Equal("日付が変わりました。\n<color=#da0f00ff>タイトルに戻ります。</color>", LocalizeDB.f_GetLocalize("general", "system-changeday-message"));
		// A key missing from a sheet, or a sheet that does not exist, comes back as "(sheet.key)"
		// rather than null.
		Assert.Equal("(general.none)", LocalizeDB.f_GetLocalize("general", "none"));
		Assert.Equal("(nosheet.none)", LocalizeDB.f_GetLocalize("nosheet", "none"));
		Assert.Equal("赤属性のキャラで出撃\nバランスタイプのキャラで出撃", string.Join("\n", new[] { 1, 2 }.Select(_n => UtilMission.GetMissionTextAll(101001001, _n))));
		// The third argument true adds the second line shown, wrapped in a color tag.
		Assert.Equal("赤属性のキャラ3体以上で出撃\n<color=#DA0F00FF>ミッション3</color>", UtilMission.GetMissionTextAll(101001001, 3, true));
		Assert.Equal(LocalizeDB.f_GetLocalize("general", "tamaneko-sort-lv"), UtilSort.GetCharacterSortName(UtilSort.CharacterSortType.Lv));
		// The Max entry has no localized name and yields an empty string.
		Assert.Equal(string.Empty, UtilSort.GetCharacterSortName(UtilSort.CharacterSortType.Max));

		var list = new List<PlayerData.CharacterInfo> { new PlayerData.CharacterInfo { character_id = 3, level = 5 },
			new PlayerData.CharacterInfo { character_id = 2, level = 9 }, new PlayerData.CharacterInfo { character_id = 1, level = 5 } };
		UtilSort.SortCharacter(list, UtilSort.CharacterSortType.Lv);
		// Level 9 comes first, and the two level-5 entries come out as id 1 before id 3.
		Assert.Equal(new[] { 2, 1, 3 }, list.Select(_c => _c.character_id));
	}

	[Fact]
	public void ConnectLoadsPerEventAndPerStageSheets()
	{
		NewWorld();
		var bingo = AddDB(typeof(BingoDB));
		var growth = AddDB(typeof(GrowthDB));
		var shooting = AddDB(typeof(ShootingDB));
		// These DBs get their sheet lists set by hand, and Connect loads these sheets for the id
		// it is given.
		bingo.sheetNames = new List<string> { "BingoDB-Sheet", "BingoDB-Mass", "BingoDB-MassLocalize", "BingoDB-Line" };
		growth.sheetNames = new List<string> { "GrowthDB-Character", "GrowthDB-PlayableStage", "GrowthDB-Stage", "GrowthDB-StageLocalize", "GrowthDB-PrincessText" };
		shooting.sheetNames = new List<string> { "ShootingDB-Sequence", "ShootingDB-Group", "ShootingDB-Target", "ShootingDB-State", "ShootingDB-Locate", "ShootingDB-Drop" };
		int done = 0;
		BingoDB.Connect(501001, () => done++);
		GrowthDB.Connect(502001, () => done++);
		ShootingDB.Connect(101001001, () => done++);
		// Each Connect calls back once when its load is done, so done reaching 3 means all three
		// have finished.
		Assert.True(EngineHost.RunUntil(() => done == 3, 30f));

		Assert.Equal(Enumerable.Range(1, 9), BingoDB.f_GetMassDataArrayBySheetNum(1).Select(_m => _m.mass_number));
		Assert.Equal(8, BingoDB.f_GetLineDataArrayBySheetNum(1).Length);
		Assert.Equal(1005, BingoDB.f_GetLineDataByLineID(7).GetNeedMassID(1));
		Assert.Equal(110001001, GrowthDB.characterTable[0].character_id);
		Assert.Equal(502001001, GrowthDB.f_GetPlayableStageArrayByGrade(2)[0].stage_id);
		Assert.Equal("育成ステージ1", GrowthDB.f_GetStageNameByStageID(502001001));
		Assert.Equal(new[] { 1, 2 }, ShootingDB.f_GetSequenceArrayByNo(1).Select(_s => _s.id));
		Assert.Equal(3, ShootingDB.f_GetGroupArrayByID(1)[0].count);
		Assert.Equal((int)ShootingDB.Target.Type.Normal, ShootingDB.f_GetTargetArrayByID(1)[0].target_type);

		// The same id again only calls back; a drop-only connect to another stage reads its Drop sheet alone.
		BingoDB.Connect(501001, () => done++);
		// No frames run between the repeated Connect and this check, so the callback for an
		// already loaded id fires at once.
		Assert.Equal(4, done);
		ShootingDB.ConnectOnlyDrop(502001001, () => done++);
		Assert.True(EngineHost.RunUntil(() => done == 5, 30f));
		Assert.Equal(3, ShootingDB.f_GetDropArrayAll().Length);
		// The drop-only connect leaves the sequence rows of 101001001 in place.
		Assert.Equal(2, ShootingDB.f_GetSequenceArrayByNo(1).Length);
	}

	[Fact]
	public void CsvReaderAndImportErrors()
	{
		// The input has a CRLF after the header, a quoted cell holding a comma, doubled quotes and
		// a newline, then a blank line that is skipped, and a row whose last cell is empty.
		var rows = MiniCSV.Csv.Deserialize("id,text\r\n1,\"a,\"\"b\"\"\nc\"\n\n2,\n");
		Assert.Equal(2, rows.Count);
		// Each doubled quote decodes to one quote, and the quoted newline stays inside the value.
		Assert.Equal("a,\"b\"\nc", ((Dictionary<string, object>)rows[0])["text"]);
		Assert.Equal("", ((Dictionary<string, object>)rows[1])["text"]);
		// A row with fewer cells than the header makes Deserialize return null and set
		// errorMessage. The message counts the header as row 1.
		Assert.Null(MiniCSV.Csv.Deserialize("id,text\n1\n"));
		Assert.Contains("row 2", MiniCSV.Csv.errorMessage);
		Assert.Null(MiniCSV.Csv.Deserialize(""));

		NewWorld();
		var db = (ShootingCommonDB)AddDB(typeof(ShootingCommonDB));
		db.Import("ShootingCommonDB-HitRateBonus", "id,hit_rate_min,hit_rate_max,hit_rate_bonus\n1,0,100,0.5\n", MasterDB.SheetFormat.Csv);
		// A bad cell or a missing column leaves the table as it was.
		db.Import("ShootingCommonDB-HitRateBonus", "id,hit_rate_min,hit_rate_max,hit_rate_bonus\n1,0,x,0.5\n", MasterDB.SheetFormat.Csv);
		db.Import("ShootingCommonDB-HitRateBonus", "id,hit_rate_min,hit_rate_bonus\n1,0,0.5\n", MasterDB.SheetFormat.Csv);
		// The valid first import survives both failed ones. A hit rate of 100, the row's upper
		// bound, still matches, so the range includes its maximum.
		Assert.Equal(0.5f, ShootingCommonDB.f_GetHitRateBonusByHitRate(100).hit_rate_bonus);
		// JSON sheets give typed numbers, floats included.
		db.Import("ShootingCommonDB-HitRateBonus", "[{\"id\":1,\"hit_rate_min\":0,\"hit_rate_max\":100,\"hit_rate_bonus\":0.25}]", MasterDB.SheetFormat.Json);
		// 50 lies inside the JSON row's 0..100 range and reads the float 0.25.
		Assert.Equal(0.25f, ShootingCommonDB.f_GetHitRateBonusByHitRate(50).hit_rate_bonus);
	}
}
