/*
 * Checks the Extra library's CSV and BMFont parsers, its TempCache file store and its behaviour
 * tree against hand-built inputs and exact counts. The parser and Parallel tests work on plain
 * objects and need no engine state. The TempCache and enemy tests first call
 * ExtraPlaybackTests.Fresh so the engine's static world and folders start clean. The enemy test
 * counts log messages caught through EngineHost.logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Extra.AI.BehaviorTree;
using Extra.Misc;
using Extra.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests.Extra
{
	// CSV and BMFont parsing, TempCache and the behaviour tree.
	public class ExtraDataTests
	{
		[Fact]
		public void CsvParsesQuotesAndLinesAndExportsBack()
		{
			// Lines end in CRLF, but the quoted cell holds a comma, doubled quotes and a bare LF,
			// so one record spans two text lines and three rows come out.
			var csv = new CsvFile("id,name\r\n1,\"a,\"\"b\"\"\nc\"\r\n2,x");
			Assert.Equal(3, csv.cells.Length);
			Assert.Equal(new[] { "1", "a,\"b\"\nc" }, csv.cells[1]);
			// Exporting and parsing again must give the same cells, so Export has to quote cells
			// that hold commas, quotes or newlines.
			Assert.Equal(csv.cells, new CsvFile(csv.Export()).cells);
			// Empty text gives no rows at all, not one empty row.
			Assert.Empty(new CsvFile("").cells);
		}

		[Fact]
		public void BMFontParsesACrlfFile()
		{
			// CRLF endings, a quoted face with a space and a comma list for padding all go through
			// the same key=value reading.
			var font = new BMFontFile(
				"info face=\"My Font\" size=32 padding=1,2,3,4\r\n" +
				"common lineHeight=40 base=30 scaleW=256 scaleH=256 pages=1\r\n" +
				"page id=0 file=\"font.png\"\r\n" +
				"chars count=2\r\n" +
				"char id=65 x=0 y=0 width=10 height=12 xoffset=0 yoffset=3 xadvance=11 page=0 chnl=15\r\n" +
				"char id=66 x=10 y=0 width=10 height=12 xoffset=0 yoffset=-1 xadvance=11 page=0 chnl=15\r\n");
			Assert.True(font.isValid);
			Assert.Equal("My Font", font.info.face);
			Assert.Equal(new[] { 1, 2, 3, 4 }, font.info.padding);
			Assert.Equal(30, font.common.baseSize);
			Assert.Equal("font.png", font.page.file);
			Assert.Equal(new[] { 65, 66 }, font.charList.Select(c => c.id));
			// minYoffset is the lowest yoffset over the chars: 3 and -1 give -1.
			Assert.Equal(-1, font.minYoffset);
		}

		[Fact]
		public void TempCacheKeepsOneScrambledVersionPerName()
		{
			// Reset clears the world and recreates the cache and data folders under a fixed temp
			// path.
			ExtraPlaybackTests.Fresh();
			TempCache.WriteFile("player", Encoding.UTF8.GetBytes("old"), "v1");
			TempCache.WriteFile("player", Encoding.UTF8.GetBytes("new data"), "v2");
			// Writing v2 under the same name leaves no v1 behind.
			Assert.False(TempCache.ExistsFile("player", "v1"));
			// The bytes on disk differ from the plain text, yet ReadFile gives the text back.
			Assert.NotEqual(Encoding.UTF8.GetBytes("new data"), File.ReadAllBytes(TempCache.FullPath("player", "v2")));
			Assert.Equal("new data", Encoding.UTF8.GetString(TempCache.ReadFile("player", "v2")));
			TempCache.CleanFile("player");
			// After CleanFile, reading gives null rather than an exception.
			Assert.Null(TempCache.ReadFile("player", "v2"));
		}

		[Fact]
		public void EnemyMovesToTheTowerThenWaitsThere()
		{
			ExtraPlaybackTests.Fresh();
			var logs = new List<string>();
			System.Action<LogType, string> log = (t, m) => logs.Add(m);
			// logged is a static event, so the handler is removed in finally and cannot outlive
			// this test.
			EngineHost.logged += log;
			try
			{
				EngineHost.CreateObject("BehaviorTree", typeof(BehaviorTreeTest));
				// Each of the ten frames logs one movement message, so the counts below add up to
				// 10.
				EngineHost.RunFrames(10);
				// The parallel ticks both actions every update: moving at tower distance 4, 3, 2,
				// waiting from 1 on.
				Assert.Equal(3, logs.Count(m => m == "タワーへ移動中"));
				Assert.Equal(7, logs.Count(m => m == "待機中"));
				// The attack check, failed at first, is tried at each update: it attacks from the ninth on (player distance 1, then 0).
				Assert.Equal(2, logs.Count(m => m == "近づいた敵を攻撃中"));
			}
			finally { EngineHost.logged -= log; }
		}

		/// <summary>
		/// A leaf that returns the same status on every tick and notes whether it was terminated as
		/// Aborted.
		/// </summary>
		class Fixed : Node
		{
			readonly Status result;
			public bool aborted;
			public Fixed(Status _result) { result = _result; }
			public override Status Update(Object _target) { return result; }
			public override void OnTerminate(Status _status, Object _target) { aborted |= _status == Status.Aborted; }
		}

		[Fact]
		public void ParallelRequireOneSucceedsOnOneChildAndAbortsTheRest()
		{
			var running = new Fixed(Node.Status.Running);
			var parallel = new Parallel(Parallel.Policy.RequireOne, Parallel.Policy.RequireAll);
			parallel.AddChild(running);
			parallel.AddChild(new Fixed(Node.Status.Success));
			// The target is null; Fixed never reads it.
			Assert.Equal(Node.Status.Success, parallel.Tick(null));
			Assert.True(running.aborted);
		}
	}
}
