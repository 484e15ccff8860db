/*
 * Defines the request and response pairs for two startup calls: the domain lookup and the version
 * check. Each Send class builds its JSON body in its constructor. Each Recv class is keyed by the
 * same base URL joined with the message type, and reads reply fields through typed getters that
 * fall back to defaults when a field is absent. The f_SetDebugData overrides fill a reply locally
 * with a status and field values before handing over to the base class.
 */
using UnityEngine;

public class ProtocolSystem : MonoBehaviour
{

	/// <summary>
	/// These message type names are sent with each request and appended to the base URL to form the
	/// matching response key.
	/// </summary>
	public static string MsgType_ConnectURL { get { return "get_domain" ; } }			// 接続URL取得
	public static string MsgType_CheckVersion { get { return "get_version" ; } }		// バージョンチェック

	void Awake() {
	}



	/// ドメイン問い合わせクラス
	public class SendConnectURL : Protocol.NetworkSendDataJson {

		// ----------------------------------------------------------

		/// コンストラクタ
		public SendConnectURL() : base( NetworkManager.domainConnectURL , MsgType_ConnectURL )
		{
			// The domain lookup goes out without session or platform data and uncompressed.
			addSession = false;
			addPlatform = false;
			dataCompress = NetworkManager.CompressType.None;
			// os_type is 2 on Android and 1 on iPhone. On any other platform only an error is
			// logged, and the request is still built without os_type.
			if( Application.platform == RuntimePlatform.Android ){
				f_AddData( "os_type" , 2 ) ;
			}
			else if( Application.platform == RuntimePlatform.IPhonePlayer ){
				f_AddData( "os_type" , 1 ) ;
			}
			else {
				Debug.LogError("Platform Error! Application.platform:" + Application.platform ) ;
			}
			f_AddData( "app_version" , UserData.localAppVersion );
		}
	}

	/// ドメイン問い合わせデータクラス
	public class RecvConnectURL : Protocol.NetworkRecvDataJson
	{

		// ----------------------------------------------------------

		/// コンストラクタ
		public RecvConnectURL() : base( NetworkManager.domainConnectURL + MsgType_ConnectURL )
		{
		}

		/// ゲーム用APIのドメイン
		public string ApiDomain{ get{return f_GetValue<string>( "api_domain" , null );}}
		/// パッチファイル用のドメイン
		public string PatchDomain{ get{return f_GetValue<string>( "patch_domain" , null );}}
		/// Web用のドメイン
		public string WebDomain{ get{return f_GetValue<string>( "web_domain" , null );}}


		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			// The mock answers with the addresses already set.
			f_SetDebugStatus( ApiStatus.Success );
			f_Debug_AddData( "api_domain" , NetworkManager.apiConnectURL );
			f_Debug_AddData( "patch_domain" , NetworkManager.patchConnectURL );
			f_Debug_AddData( "web_domain" , NetworkManager.webConnectURL );

			base.f_SetDebugData( _send );
		}
	}





	/// バージョンチェック問い合わせクラス
	public class SendCheckVersion : Protocol.NetworkSendDataJson {

		// ----------------------------------------------------------

		/// コンストラクタ
		public SendCheckVersion() : base( NetworkManager.versionConnectURL , MsgType_CheckVersion )
		{
			// Built the same way as the domain lookup: no session, no platform data and no
			// compression.
			addSession = false;
			addPlatform = false;
			dataCompress = NetworkManager.CompressType.None;
			if( Application.platform == RuntimePlatform.Android ){
				f_AddData( "os_type" , 2 ) ;
			}
			else if( Application.platform == RuntimePlatform.IPhonePlayer ){
				f_AddData( "os_type" , 1 ) ;
			}
			else {
				Debug.LogError("Platform Error! Application.platform:" + Application.platform ) ;
			}
			f_AddData( "app_version" , UserData.localAppVersion );
		}
	}

	/// バージョンチェック問い合わせデータクラス
	public class RecvCheckVersion : Protocol.NetworkRecvDataJson
	{

		// ----------------------------------------------------------

		/// コンストラクタ
		public RecvCheckVersion() : base( NetworkManager.versionConnectURL + MsgType_CheckVersion )
		{
		}


		/// ゲーム用APIのアプリバージョン
		public string AppVersion{ get{return f_GetValue<string>( "app_version" , null );}}
		/// ゲーム用APIの規約バージョン
		public string AgreementVersion{ get{return f_GetValue<string>( "agreement_version" , null );}}
		/// ゲーム用APIのメンテナンスフラグ
		public bool ServerMaintenance{ get{return f_GetValue<int>( "maintenance_flg" , 0 ) == 1;} }
		/// <summary>
		/// Null when absent. ServerMaintenance above is true only when maintenance_flg is exactly
		/// 1.
		/// </summary>
		public string MaintenanceInfo{ get{return f_GetValue<string>( "maintenance_info" , null );}}


		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
            Debug.Log("f_SetDebugData()");

			// In the macOS editor the reply is varied at random. Random.Range(1, 1000) gives 1 to
			// 999, so 5 sends a different app version, 6 a different agreement version, and 7 a
			// maintenance status with flag 1, each about once in 999 calls.
			if( Application.platform == RuntimePlatform.OSXEditor )
			{
				int rand = Random.Range( 1, 1000 );

				// 通常
				f_Debug_AddData( "app_version" , rand == 5 ? "1.1.1" : UserData.localAppVersion );
				f_Debug_AddData( "agreement_version" , rand == 6 ? "1.5" : UserData.localAppVersion );
				f_SetDebugStatus( rand == 7 ? ApiStatus.Maintenance : ApiStatus.Success );
				f_Debug_AddData( "maintenance_flg" , rand == 7 ? 1 : 0 );
				f_Debug_AddData( "maintenance_info" , rand == 7 ? "メンテなのだよ。終わりは不明なのだよ" : string.Empty );
			}
			else {
				// Every other platform gets a plain success reply that echoes the local version
				// with no maintenance.
				f_SetDebugStatus( ApiStatus.Success );
				f_Debug_AddData( "app_version" , UserData.localAppVersion );
				f_Debug_AddData( "agreement_version" , UserData.localAppVersion );
				f_Debug_AddData( "maintenance_flg" , 0 );
				f_Debug_AddData( "maintenance_info" , string.Empty );
			}

			base.f_SetDebugData( _send );
		}

	}
}
