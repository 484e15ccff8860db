using System.Linq;
using Xunit;
public class ProbeTests
{
	[Fact]
	public void Probe()
	{
		Assert.True(GameWorld.Login());
		var p = PlayerData.player;
		var c = PlayerData.dicCharacter.Values.First();
		var s = PlayerData.dicStage.Values.OrderBy(x => x.stage_id).ToList();
		System.IO.File.WriteAllText("/tmp/probe-pd.txt", $"lv {p.level} exp {p.experience} now {p.now_exp} next {p.next_exp} rank {p.rank} vip {p.vip} heart {p.heart}/{p.max_heart} jewel {p.jewel} coin {p.coin}\n" +
		 $"chars {PlayerData.dicCharacter.Count} first {c.character_id} lv {c.level} next {c.next_exp} atk {c.shooting.attack}\n" +
		 $"stages {s.Count} {string.Join(",", s.Select(x => x.stage_id + ":" + x.status + ":" + x.territory_grade))}\n" +
		 $"areas {PlayerData.dicArea.Count} {string.Join(",", PlayerData.dicArea.Values.Select(a => a.area_id + ":" + a.status))}\n" +
		 $"factory {PlayerData.isEnableCollectFactory} login bonus {PlayerData.dicLoginBonus.Count} items {PlayerData.dicItem.Count} oyatsu {PlayerData.dicOyatsu.Count} friends {PlayerData.dicFriend.Count} presents {PlayerData.dicPresent.Count} ach {PlayerData.dicAchievement.Count}\n" +
		 $"cache {System.IO.Directory.GetFiles(UnityEngine.Application.temporaryCachePath).Length} conn {NetworkManager.isConnect} token {NetworkManager.accessToken} acct {UserData.accountID}");
	}
}
