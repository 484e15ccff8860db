/*
 * Groups the key strings for saved settings into nested classes by feature, with each value
 * prefixed by its group name, so keys from different groups never share text. When a key is passed
 * to SaveData, its value is stored under the MD5 of the string. Changing a string here therefore
 * leaves anything saved under the old text unreachable. Only constants are declared; nothing here
 * reads or writes data.
 */
using UnityEngine;

/// <summary>
/// セーブデータキー
/// </summary>
public class SaveDataKey
{
	/// <summary>
	/// オプション
	/// </summary>
	public class Option
	{
		public const string BgmVolume = "Option.BgmVolume";
		public const string SeVolume = "Option.SeVolume";
		public const string FingerOffset = "Option.FingerOffset";
		public const string PushingEvent = "Option.PushingEvent";
		public const string PushingGenerate = "Option.PushingGenerate";
		public const string PushingTimeSale = "Option.PushingTimeSale";
	}

	/// <summary>
	/// ログイン情報
	/// </summary>
	public class Login
	{
		public const string LastDisplayID = "Login.LastDisplayID";			// 最新 id
		public const string LastInformationID = "Login.LastInformationID";	// 最新 info_id
		public const string LastUserLevel = "Login.LastUserLevel";			// 最新 user_level
		public const string TransferCode = "Login.TransferCode";			// 引き継ぎコード
		public const string TransferLimit = "Login.TransferLimit";			// 引き継ぎコード使用時刻
		public const string StaffUserStatus = "Login.StaffUser";			// スタッフ
	}

	/// <summary>
	/// フレンド
	/// </summary>
	public class Friend
	{
		public const string FriendSort = "Friend.SortType";					// ソートタイプ
		public const string NyacodeCode = "Friend.NyacodeCode";				// にゃコード
		public const string NyacodeLimit = "Friend.NyacodeLimit";			// にゃコード使用時刻
	}

	/// <summary>
	/// Tapjoy情報
	/// </summary>
	public class Tapjoy
	{
		public const string DisplayID = "Tapjoy.ID";
		public const string Level = "Tapjoy.Level";
		public const string Friend = "Tapjoy.Friend";

		public const string DataVersion = "Tapjoy.DataVersion";
		public const string Cohort1 = "Tapjoy.Cohort1";
		public const string Cohort2 = "Tapjoy.Cohort2";
		public const string Cohort3 = "Tapjoy.Cohort3";
	}

	/// <summary>
	/// キャラクター
	/// </summary>
	public class Chara
	{
		public const string ListSort = "Chara.SortType";
	}

	/// <summary>
	/// ステージメニュー
	/// </summary>
	public class Stage
	{
		public const string ListDeckSort = "Stage.Deck.SortType";				// ソートタイプ
		/// <summary>
		/// The {0} placeholder is filled with the stage ID by string.Format in
		/// ShootingCtx.SetShootingCharas, giving one deck entry per stage, for example
		/// "Stage.Deck.101001001". The fixed Daily, Weekly and BattleMap keys below each hold a
		/// single deck.
		/// </summary>
		public const string StageDeck = "Stage.Deck.{0}";						// デッキ(通常)
		public const string StageDeckDaily = "Stage.Deck.Daily";				// デッキ(ランキングデイリー)
		public const string StageDeckWeekly = "Stage.Deck.Weekly";				// デッキ(ランキングウィークリー)
		public const string StageDeckBattle = "Stage.Deck.BattleMap";			// デッキ(バトルマップ)
		public const string ListBannekoSort = "Stage.Banneko.SortType";			// ソートタイプ(バンネコランキング)
		public const string NothingNextArea = "Stage.NothingNextArea";			// ナウオンがなくて「予告」扱いのエリア(メインストーリー)
	}

	/// <summary>
	/// 課金
	/// </summary>
	public class Payment
	{
		public const string ConfirmAge = "Payment.ConfirmAge";				// 20歳以下課金前の年齢確認フラグ
	}
}
