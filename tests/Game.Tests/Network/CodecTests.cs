using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

// The codecs through DataConverter and MiniAccessor as the protocol, save data and patch use them.
public class CodecTests
{
	[Fact]
	public void DataConverterRoundTripsAndMiniAccessorMapsReplies()
	{
		byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("たまねこ shooting ", 40)));
		const string Key = "000102030405060708090a0b0c0d0e0f", Iv = "f0e0d0c0b0a090807060504030201000";
		// AES: ECB without an IV, CBC with one; the two differ and both decode back.
		byte[] ecb = DataConverter.f_EncodeAesFromMemory(text, Key), cbc = DataConverter.f_EncodeAesFromMemory(text, Key, Iv);
		Assert.NotEqual(ecb, cbc);
		Assert.Equal(text, DataConverter.f_DecodeAesFromMemory(ecb, Key));
		Assert.Equal(text, DataConverter.f_DecodeAesFromMemory(cbc, Key, Iv));
		// LZF, raw LZ4, the length-prefixed LZ4 of the server and the wrapped form: smaller, then back.
		byte[] lzf = DataConverter.f_CompressLzfFromMemory(text), lz4 = DataConverter.f_CompressLz4FromMemory_ForBradelinServer(text);
		Assert.True(lzf.Length < text.Length && lz4.Length < text.Length);
		Assert.Equal(text, DataConverter.f_DecompressLzfFromMemory(lzf));
		Assert.Equal(text, DataConverter.f_DecompressLz4FromMemory(DataConverter.f_CompressLz4FromMemory(text)));
		Assert.Equal(text, DataConverter.f_DecompressLz4FromMemory_ForBradelinServer(lz4));
		Assert.Equal(text, DataConverter.f_DecompressLz4FromMemoryUnwrap(DataConverter.f_CompressLz4FromMemoryWrap(text)));
		// A cut-short LZ4 block and empty LZF data are refused; an empty LZ4 block gives nothing back.
		byte[] packed = DataConverter.f_CompressLz4FromMemory(text);
		Assert.Throws<System.ArgumentException>(() => DataConverter.f_DecompressLz4FromMemory(packed.Take(packed.Length - 1).ToArray()));
		Assert.Empty(DataConverter.f_DecompressLz4FromMemory(DataConverter.f_CompressLz4FromMemory(new byte[0])));
		Assert.Throws<System.ArgumentException>(() => DataConverter.f_DecompressLzfFromMemory(new byte[0]));
		// Hex both ways (either case) and MD5 as lower-case hex.
		Assert.Equal("00ff7f", DataConverter.f_ByteToHex(DataConverter.f_HexToByte("00FF7F")));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DataConverter.f_GetMD5("abc"));

		// A reply's dictionary (as MessagePack or JSON gives it: long numbers, nested lists) to classes and back.
		var reply = new Dictionary<string, object> { { "user", new Dictionary<string, object> { { "item_id", 210001001L }, { "item_count", 3L } } },
			{ "items", new List<object> { new Dictionary<string, object> { { "item_id", 1L }, { "item_count", 2L } } } } };
		var item = MiniAccessor.f_GetClass<ProtocolQuest.ItemData>(reply, "user");
		Assert.Equal((210001001, 3), (item.item_id, item.item_count));
		Assert.Equal(2, MiniAccessor.f_GetClassArray<ProtocolQuest.ItemData>(reply, "items").Single().item_count);
		var back = new Dictionary<string, object>();
		MiniAccessor.f_SetClass(back, "", item);
		Assert.Equal(210001001, MiniAccessor.f_GetValue<int>(back, "item_id"));
		Assert.Equal(MiniJSON.Json.Serialize(back), MiniJSON.Json.Serialize(MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(back))));
		// A null in a narrow number field is its zero; a record whose nested rows are null is written without them and read back so.
		Assert.Equal((short)0, MiniAccessor.f_DictionaryToClass<Narrow>(new Dictionary<string, object> { { "count", null } }).count);
		var grow = MiniAccessor.f_ClassToDictionary(new GameData.GrowEventInfo { event_id = 4 });
		Assert.False(grow.Contains("growth_data"));
		Assert.Null(MiniAccessor.f_DictionaryToClass<GameData.GrowEventInfo>(grow).growth_data);
		// A null nested record or record list in a reply is read as null, and a null record is written without its key.
		var info = MiniAccessor.f_DictionaryToClass<PlayerData.PlayerInfo>(new Dictionary<string, object> { { "base_data", null } });
		Assert.Null(info.base_data);
		Assert.False(MiniAccessor.f_ClassToDictionary(info).Contains("base_data"));
		Assert.Null(MiniAccessor.f_DictionaryToClass<GameData.GrowEventInfo>(new Dictionary<string, object> { { "growth_data", null } }).growth_data);
		// A GET request's query: each value escaped on its own.
		Assert.Contains("&message=a%26b%3Dc%20d", new ProtocolFriend.SendFriendMessageShoot(1, "a&b=c d").f_GetUrlGetText());
	}

	public class Narrow { public short count = 5; }
}
