/*
 * Tests the login patch against a patch server. Patch starts PatchManager's login patch and pumps
 * the game loop until its callback reports. Load asks AssetLoader for a GameObject and pumps until
 * its callback fires. The first test patches from the boot's server folder and checks the saved
 * bundle, the stored version and the cache list, then starts again against a folder holding only
 * version.dat. The second test serves files from a local HttpListener and records each path asked
 * for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

// The login patch (version.dat, patchlist.dat, MD5 check, cache list) and AssetLoader reading bundles from the patch.
public class PatchTests
{
	static bool? Patch()
	{
		// Null means no answer: it stays null if the callback does not come within the 60 s given
		// to Run, whose own result is ignored here.
		bool? _result = null;
		PatchManager.f_StartLoginPatch(_ok => _result = _ok);
		GameWorld.Run(() => _result != null, 60f);
		return _result;
	}

	static UnityEngine.Object Load(string _path)
	{
		UnityEngine.Object _asset = null;
		bool _done = false;
		// The callback can receive null, which Load returns as is; a path with no bundle behind it
		// comes back as null.
		AssetLoader.f_Load(_path, _o => { _asset = _o; _done = true; }, typeof(GameObject));
		GameWorld.Run(() => _done);
		return _asset;
	}

	[Fact]
	public void LoginPatchFetchesTheListedFilesOnceAndTheLoaderReadsThem()
	{
		Assert.True(GameWorld.Boot());
		Assert.True(Patch());
		string _saved = Path.Combine(PatchManager.PatchFolder, "AssetBundles/Shooting/Fields/field1.abf");
		// The server keeps bundles under an Android folder, while the patch folder saves them
		// without it.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Boot.PatchServerFolder, "AssetBundles/Android/Shooting/Fields/field1.abf")), File.ReadAllBytes(_saved));
		Assert.Equal("1", SaveData.f_GetString("PatchVersion"));
		Assert.EndsWith(",0,", File.ReadAllText(Path.Combine(PatchManager.PatchFolder, ".cache.dat")).Trim());	// kept as Exist
		Assert.Equal("Field1", Load("Shooting/Fields/Field1.prefab").name);
		Assert.Null(Load("Shooting/Nothing/Field1.prefab"));

		// The next start has the same version and a sound cache: it asks the server for version.dat alone.
		string _server = Path.Combine(GameWorld.RunFolder, "server");
		Directory.CreateDirectory(_server);
		File.WriteAllText(Path.Combine(_server, "version.dat"), "1");
		Assert.True(GameWorld.Boot(GameWorld.RunFolder, () => NetworkManager.patchConnectURL = new Uri(_server + "/").AbsoluteUri));
		Assert.True(Patch());
		Assert.Equal("Field1", Load("Shooting/Fields/Field1.prefab").name);
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void AFileWhoseMd5DiffersIsRefusedAndADynamicFileComesWhenAsked()
	{
		byte[] _bundle = Encoding.UTF8.GetBytes("gacha banner");
		string _md5 = DataConverter.f_GetMD5(_bundle);
		// The first row's MD5 has every copy of its first character swapped for another digit, so
		// it cannot match; for example "0f0…" becomes "1f1…". The row starting with 0 is the one
		// the patch must not request.
		var _files = new Dictionary<string, byte[]>
		{
			{ "/version.dat", Encoding.UTF8.GetBytes("2") },
			{ "/patchlist.dat", Encoding.UTF8.GetBytes("1,1,AssetBundles/Android/bad.abf,12," + _md5.Replace(_md5[0], _md5[0] == '0' ? '1' : '0') + ",0,\n"
				+ "0,1,AssetBundles/Android/Gacha/Banner/gacha_tutorial.abf,12," + _md5 + ",0,\n") },
			{ "/AssetBundles/Android/bad.abf", _bundle },
			{ "/AssetBundles/Android/Gacha/Banner/gacha_tutorial.abf", _bundle },
		};
		var _asked = new List<string>();
		string _url;
		// The answer runs on the listener's task thread, so additions to _asked are locked.
		using (HttpListener _server = StartTests.Serve(_path => { lock (_asked) _asked.Add(_path); return _files.TryGetValue(_path, out byte[] _b) ? _b : null; }, out _url))
		{
			Assert.True(GameWorld.Boot(null, () => NetworkManager.patchConnectURL = _url));
			Assert.False(Patch());
			Assert.False(File.Exists(Path.Combine(PatchManager.PatchFolder, "AssetBundles/bad.abf")));
			Assert.DoesNotContain("/AssetBundles/Android/Gacha/Banner/gacha_tutorial.abf", _asked);

			// Only this load fetches the file the patch skipped and saves it in the patch folder.
			Assert.Equal("Gacha_Tutorial", Load("Gacha/Banner/Gacha_Tutorial.prefab").name);
			Assert.Equal(_bundle, File.ReadAllBytes(Path.Combine(PatchManager.PatchFolder, "AssetBundles/Gacha/Banner/gacha_tutorial.abf")));

			// The next version only drops the refused file, which the server no longer has: that start and the one after it patch.
			_files["/version.dat"] = Encoding.UTF8.GetBytes("3");
			_files["/patchlist.dat"] = Encoding.UTF8.GetBytes("0,1,AssetBundles/Android/Gacha/Banner/gacha_tutorial.abf,12," + _md5 + ",0,\n");
			_files.Remove("/AssetBundles/Android/bad.abf");
			Assert.True(GameWorld.Boot(GameWorld.RunFolder, () => NetworkManager.patchConnectURL = _url));
			Assert.True(Patch());
			Assert.True(GameWorld.Boot(GameWorld.RunFolder, () => NetworkManager.patchConnectURL = _url));
			Assert.True(Patch());
		}
	}
}
