/*
 * Stores game settings in PlayerPrefs and whole files on disk, both AES-encrypted with a key and
 * IV kept in a local key file. On first use, f_Initialize creates the cache folder and then either
 * loads the key rows from that file or generates them and writes the file. Every private accessor
 * calls f_Initialize first, so the static helpers work even before Awake runs. Values are stored
 * as hex of the AES output under the MD5 of their key name. Awake also wipes PlayerPrefs when the
 * stored version differs, and moves three debug token entries from hashed to plain PlayerPrefs
 * names.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// セーブデータクラス.
/// </summary>
public class SaveData : Singleton<SaveData>
{
	/// <summary>パスワードファイル名</summary>
	private const string PasswordFile = ".pass.mori.a1";
	/// <summary>セーブデータバージョンキー</summary>
	private const string KeySaveVersion = "SaveDataVersion";
	/// <summary>キャッシュディレクトリ</summary>
	private const string CacheDirectory = "_game_cahe";

	/// <summary>キーの位置</summary>
	private const int PositionKey = 9;
	/// <summary>IVの位置</summary>
	private const int PositionIV = 2;
	/// <summary>XORの位置</summary>
	private const int PositionXOR = 12;

	/// <summary>ローカルXOR</summary>
	private byte[] localXOR = null;

	/// <summary>パスワードファイル管理場所</summary>
	private int positionLine = 0;

	/// <summary>初期化フラグ</summary>
	private bool initialized = false;

	/// <summary>セーブデータバージョン</summary>
	private int saveVersion = 1;

	/// <summary>ローカルキー</summary>
	private string localKey = string.Empty;

	/// <summary>ローカルIV</summary>
	private string localIV = string.Empty;

	/// <summary>一行数</summary>
	private int saveLineCount = 20;

	/// <summary>
	/// キャッシュパス
	/// </summary>
	public string cachePath
	{
		get
		{
			return string.Format("{0}/{1}", Application.persistentDataPath, CacheDirectory);
		}
	}

	/// <summary>
	/// キーが存在するか
	/// </summary>
	/// <returns>結果</returns>
	public static bool f_ExistKey(string _key)
	{
		// Looks up the hashed name, so it finds entries written through f_SetString and the other
		// setters but not plain PlayerPrefs entries of the same name. Awake's migration depends on
		// this difference.
		return PlayerPrefs.HasKey(f_GetKey(_key));
	}

	/// <summary>
	/// キーを削除する
	/// </summary>
	public static void f_DeleteKey(string _key)
	{
		PlayerPrefs.DeleteKey(f_GetKey(_key));
		// Save flushes the deletion at once instead of leaving it to PlayerPrefs' own save on
		// exit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 文字列の設定
	/// </summary>
	/// <param name="_key">キー</param>
	/// <param name="_data">データ</param>
	public static void f_SetString(string _key, string _data)
	{
		Instance.f_SavePlayerPrefs(_key, _data);
	}

	/// <summary>
	/// 文字列の取得
	/// </summary>
	/// <returns>データ</returns>
	public static string f_GetString(string _key, string _default = "")
	{
		string result = Instance.f_LoadPlayerPrefs(_key);
		return (result != null) ? result : _default;
	}

	/// <summary>
	/// 整数の設定
	/// </summary>
	/// <param name="_key">キー</param>
	/// <param name="_data">データ</param>
	public static void f_SetInt(string _key, int _data)
	{
		Instance.f_SavePlayerPrefs(_key, _data.ToString());
	}

	/// <summary>
	/// 整数の取得
	/// </summary>
	/// <returns>データ</returns>
	public static int f_GetInt(string _key, int _default = 0)
	{
		string result = Instance.f_LoadPlayerPrefs(_key);
		if (result == null)
		{
			return _default;
		}

		int v;
		// A stored value that is not a valid integer, such as one written by f_SetString under the
		// same key, returns _default instead of throwing.
		if (int.TryParse(result, out v))
		{
			return v;
		}

		return _default;
	}

	/// <summary>
	/// 浮動小数点数の設定
	/// </summary>
	/// <param name="_key">キー</param>
	/// <param name="_data">データ</param>
	public static void f_SetFloat(string _key, float _data)
	{
		Instance.f_SavePlayerPrefs(_key, _data.ToString());
	}

	/// <summary>
	/// 浮動小数点数の取得
	/// </summary>
	/// <returns>データ</returns>
	public static float f_GetFloat(string _key, float _default = 0)
	{
		string result = Instance.f_LoadPlayerPrefs(_key);
		if (result == null)
		{
			return _default;
		}

		float v;
		if (float.TryParse(result, out v))
		{
			return v;
		}

		return _default;
	}

	/// <summary>
	/// バイト配列の設定
	/// </summary>
	/// <param name="_key">キー</param>
	/// <param name="_data">データ</param>
	public static void f_SetByte(string _key, byte[] _data)
	{
		// The bytes become hex text first, so they go through the same string encryption path.
		// f_GetByte reverses this with f_HexToByte.
		Instance.f_SavePlayerPrefs(_key, DataConverter.f_ByteToHex(_data, true));
	}

	/// <summary>
	/// バイト配列の取得
	/// </summary>
	/// <returns>データ</returns>
	public static byte[] f_GetByte(string _key, byte[] _default = null)
	{
		string result = Instance.f_LoadPlayerPrefs(_key);
		if (result != null)
		{
			return DataConverter.f_HexToByte(result);
		}
		
		return _default;
	}

	/// <summary>
	/// ファイルを書き込み
	/// </summary>
	/// <param name="_path">パス</param>
	/// <param name="_text">文字列</param>
	public static bool f_WriteFile(string _path, string _text)
	{
		// The text is UTF-8 encoded, encrypted with the local key and IV, and overwrites whatever
		// is at _path.
		return Instance.f_WriteEncryptFile(_path, Encoding.UTF8.GetBytes(_text));
	}

	/// <summary>
	/// ファイルを読み込み
	/// </summary>
	/// <param name="_path">パス</param>
	/// <returns>文字列</returns>
	public static string f_ReadFile(string _path)
	{
		// Reads the whole file, decrypts it and decodes it as UTF-8. File.ReadAllBytes throws if
		// _path does not exist.
		return Encoding.UTF8.GetString(Instance.f_ReadEncryptFile(_path));
	}

	/// <summary>
	/// クリアデータ
	/// </summary>
	public static void f_ClearData()
	{
		PlayerPrefs.DeleteAll();
		// DeleteAll also removes the version entry, so it is written back at once. Otherwise the
		// next Awake would read 0, see a mismatch and wipe everything saved in between.
		PlayerPrefs.SetInt(KeySaveVersion, Singleton<SaveData>.Instance.saveVersion);
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	void Awake()
	{
		// 初期化
		f_Initialize();

		// データバージョンチェック
		if (saveVersion != PlayerPrefs.GetInt(KeySaveVersion))
		{
			// クリア
			PlayerPrefs.DeleteAll();
			// GetInt returns 0 for a missing key, so a first launch also lands here: 1 != 0 wipes
			// the empty store and records version 1. The version is kept under its plain name, not
			// hashed.
			PlayerPrefs.SetInt(KeySaveVersion, saveVersion);
		}


		// データ移行処理
		if (f_ExistKey("DebugGoogleToken") && f_ExistKey("DebugGoogleExpire") && f_ExistKey("DebugGoogleRefresh") &&
			!PlayerPrefs.HasKey("DebugGoogleToken") && !PlayerPrefs.HasKey("DebugGoogleExpire") && !PlayerPrefs.HasKey("DebugGoogleRefresh"))
		{
			// データ移行が行われていない場合データ移行を行う
			Debug.LogWarning("move save data => playerprefs.");
			// Runs only when all three hashed entries exist and none of the plain ones do, so it
			// happens at most once. Values are read and decrypted before the hashed copies are
			// deleted below; the other order would lose them. An expire value that cannot be
			// parsed becomes -1.
			PlayerPrefs.SetString("DebugGoogleToken", f_GetString("DebugGoogleToken", string.Empty));
			PlayerPrefs.SetInt("DebugGoogleExpire", f_GetInt("DebugGoogleExpire", -1));
			PlayerPrefs.SetString("DebugGoogleRefresh", f_GetString("DebugGoogleRefresh", string.Empty));
			f_DeleteKey("DebugGoogleToken");
			f_DeleteKey("DebugGoogleExpire");
			f_DeleteKey("DebugGoogleRefresh");
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void f_Initialize()
	{
		// Guards against regenerating or reloading the key on every accessor call.
		if (initialized)
		{
			return;
		}

		// フォルダがなければ作成
		if (!Directory.Exists(cachePath))
		{
			Directory.CreateDirectory(cachePath);
		}

		// セーブデータパス取得
		string savePath = SystemRoot.f_GetLocalSavePath(DataConverter.f_GetMD5(PasswordFile));
		
		// パスワードファイルがあるか
		if (File.Exists(savePath))
		{
			// ロード処理
			f_LoadLocalKey(savePath);
		}
		else
		{
			// 作成処理
			f_CreateLocalKey(savePath);
		}

		// Set whatever the load or create step returned, so neither is retried in this session.
		initialized = true;
	}

	/// <summary>
	/// 保存キー取得
	/// </summary>
	/// <returns>保存キー</returns>
	/// <param name="_baseKey">取得元キー</param>
	private static string f_GetKey(string _baseKey)
	{
		// Stored names are MD5 hashes of the caller's key, so the same string always maps to the
		// same entry, and changing a key string leaves older data under the old hash.
		return DataConverter.f_GetMD5(_baseKey);
	}

	/// <summary>
	/// ローカルキーの読み込み
	/// </summary>
	/// <returns>結果</returns>
	/// <param name="_path">パス</param>
	private bool f_LoadLocalKey(string _path)
	{
		string[] lines = File.ReadAllLines(_path);
		// A file with fewer than saveLineCount (20) lines is rejected and no key fields are
		// assigned.
		if (lines.Length < saveLineCount)
		{
			return false;
		}

		// 制御情報取得
		byte[] bin = DataConverter.f_HexToByte(lines[positionLine]);
		byte posKey = bin[PositionKey];
		byte posIV = bin[PositionIV];
		byte posXOR = bin[PositionXOR];
		// Key and IV stay as hex strings, the same form f_CreateLocalKey assigns, and are passed
		// to the AES helpers that way; only the XOR row is decoded to bytes.
		localKey = lines[posKey];
		localIV = lines[posIV];
		localXOR = DataConverter.f_HexToByte(lines[posXOR]);

		return true;
	}

	/// <summary>
	/// ローカルキーの作成
	/// </summary>
	/// <returns>結果</returns>
	/// <param name="_path">パス</param>
	private bool f_CreateLocalKey(string _path)
	{
		// セキュリティー付き乱数を初期化
		RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
		byte[] key = new byte[16];
		byte[] iv = new byte[16];
		localXOR = new byte[16];
		rnd.GetBytes(key);
		rnd.GetBytes(iv);
		rnd.GetBytes(localXOR);
		localKey = DataConverter.f_ByteToHex(key, true);
		localIV = DataConverter.f_ByteToHex(iv, true);

		// 行数作成
		string[] lines = new string[saveLineCount];
		int random = saveLineCount / 3 - 1;
		byte linePosKey = (byte)(UnityEngine.Random.Range(0, random) * 3 + 1);
		byte linePosIV = (byte)(UnityEngine.Random.Range(0, random) * 3 + 2);
		byte linePosXOR = (byte)(UnityEngine.Random.Range(0, random) * 3 + 3);
		byte[] wk = new byte[16];
		for (int i = 0; i < saveLineCount; i++)
		{
			// Every line starts as 16 fresh random bytes; only the control line's three offsets
			// and the three chosen rows are overwritten before hex encoding.
			rnd.GetBytes(wk);
			if (i == positionLine)
			{
				wk[PositionKey] = linePosKey;
				wk[PositionIV] = linePosIV;
				wk[PositionXOR] = linePosXOR;
			}
			else if (i == linePosKey)
			{
				System.Array.Copy(key, 0, wk, 0, 16);
			}
			else if (i == linePosIV)
			{
				System.Array.Copy(iv, 0, wk, 0, 16);
			}
			else if (i == linePosXOR)
			{
				System.Array.Copy(localXOR, 0, wk, 0, 16);
			}
			lines[i] = DataConverter.f_ByteToHex(wk, true);
		}

		// 書き込み
		try
		{
			// A write failure is logged and yields false instead of throwing.
			File.WriteAllLines(_path, lines);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("error save file.[" + e + "]");
		}

		return false;
	}

	/// <summary>
	/// データの保存
	/// </summary>
	/// <param name="_key">キー</param>
	/// <param name="_data">データ</param>
	private void f_SavePlayerPrefs(string _key, string _data)
	{
		f_Initialize();
		// Null or empty data is not written, so any value already stored under the key stays in
		// place.
		if (string.IsNullOrEmpty(_data))
		{
			return;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(_data);
		byte[] data = DataConverter.f_EncodeAesFromMemory(bytes, localKey, localIV);
		PlayerPrefs.SetString(f_GetKey(_key), DataConverter.f_ByteToHex(data, true));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// データの読み込み
	/// </summary>
	/// <param name="_key">キー</param>
	private string f_LoadPlayerPrefs(string _key)
	{
		f_Initialize();
		string hex = PlayerPrefs.GetString(f_GetKey(_key), string.Empty);
		if (string.IsNullOrEmpty(hex))
		{
			return null;
		}

		// Hex is decoded, then AES-decrypted with the same key and IV that f_SavePlayerPrefs used.
		byte[] data = DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(hex), localKey, localIV);
		string result = Encoding.UTF8.GetString(data);
		return result;
	}

	/// <summary>
	/// データの書き込み
	/// </summary>
	/// <param name="_file">ファイル</param>
	/// <param name="_bytes">データ</param>
	private bool f_WriteEncryptFile(string _file, byte[] _bytes)
	{
		f_Initialize();
		if (_bytes == null)
		{
			return false;
		}
		byte[] aesData = DataConverter.f_EncodeAesFromMemory(_bytes, localKey, localIV);
		File.WriteAllBytes(_file,  aesData);
		return true;
	}
	
	/// <summary>
	/// データの読み込み
	/// </summary>
	/// <param name="_file">ファイル</param>
	private byte[] f_ReadEncryptFile(string _file)
	{
		f_Initialize();
		byte[] bytes = File.ReadAllBytes(_file);
		return DataConverter.f_DecodeAesFromMemory(bytes, localKey, localIV);
	}
}
