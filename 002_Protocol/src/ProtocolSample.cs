/*
 * Shows three patterns for a request/response pair: one sent to the game's own server, one sent to
 * an external HTTP service through a separate base URL, and a minimal template. Awake registers
 * only the first two paths, so a reply on the template path has no Recv type registered here.
 * RecvSample2 shows nested key paths, class and array decoding in f_ParseContent, and a fake reply
 * whose keys match what parsing reads.
 */
using UnityEngine;

using System.Collections.Generic;

using MiniJSON;

/*****************************************************************************
 * サンプル
 *****************************************************************************/
public class ProtocolSample : MonoBehaviour
{
	/// <summary>
	/// Binds each path to its Recv type; MsgType_Template is not registered here.
	/// </summary>
	void Awake()
	{
		// 各メッセージをネットワークマネージャに登録
		NetworkManager.f_RegisterMessageType( MsgType_Sample1, typeof( RecvSample1 ) );
		NetworkManager.f_RegisterMessageType( MsgType_Sample2, typeof( RecvSample2 ) );
	}

	//---------------------------------
	// メッセージタイプ
	//---------------------------------
	public static string MsgType_Sample1		{ get { return "sample/access1"; } }
	/// <summary>
	/// This path is appended to Sample2BaseUrl instead of the default server, so it must match the
	/// external service's route.
	/// </summary>
	public static string MsgType_Sample2		{ get { return "data/2.5/weather"; } }	//AppKey,URLを変える為にMsgTypeでURL切り替え必須

	/// <summary>
	/// Used only by the template classes below.
	/// </summary>
	public static string MsgType_Template		{ get { return "template"; } }

	//---------------------------------
	// 自分の鯖と通信する
	//---------------------------------
	public class SendSample1 : Protocol.BaseSendData
	{
		/// <summary>
		/// Each f_AddData call adds one named request parameter.
		/// </summary>
		public SendSample1( int _param1, string _param2 )
			: base( ProtocolSample.MsgType_Sample1 )
		{
			f_AddData<int>( "key1", _param1 );
			f_AddData<string>( "key2", _param2 );
		}
	}
	/// <summary>
	/// Has empty parse and debug overrides, and does not call base.f_SetDebugData.
	/// </summary>
	public class RecvSample1 : Protocol.BaseRecvData
	{
		public RecvSample1() : base( ProtocolSample.MsgType_Sample1 ) {}

		// クラス変換とか
		public override void f_ParseContent()
		{
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
		}
	}

	//---------------------------------
	// 外部サーバーと通信する
	//---------------------------------
	private static string Sample2BaseUrl = "http://api.openweathermap.org/";
	//AppKey,URLを変える為にMsgTypeでURL切り替え必須
	public class SendSample2 : Protocol.BaseSendData
	{
		/// <summary>
		/// Uses the constructor overload that takes a base URL, sending to the external host
		/// instead of the default one.
		/// </summary>
		public SendSample2( string _country )
			: base( Sample2BaseUrl, ProtocolSample.MsgType_Sample2 )
		{
			// Sends the single query parameter q with the caller's country value.
			f_AddData<string>( "q", _country );
		}
	}

	/// <summary>
	/// Field names in the nested classes must match the JSON keys, since f_GetClass and
	/// f_GetClassArray fill them from the reply.
	/// </summary>
	public class RecvSample2 : Protocol.BaseRecvData
	{
		public class MainClass
		{
			public float grnd_level;
			public int humidity;
			public float pressure;
			public float sea_level;
			public float temp;
			public float temp_max;
			public float temp_min;
		}
		public class Weather
		{
			public int id;
			public string icon;
			public string main;
			public string description;
		}

		/// <summary>
		/// Reads the top-level name key, with no default given.
		/// </summary>
		public string country	{ get { return f_GetValue<string>( "name" ); } }
		// ↑と↓は、{"main":{"humidity":100}}の共通の結果。

		public string mainHumidity	{ get { return f_GetValue<string>( new string[]{ "main", "humidity" } ); } }

		/// <summary>
		/// Filled only by f_ParseContent, so these stay unset until parsing runs.
		/// </summary>
		public string baseStation { get; private set; }
		public int clouds { get; private set; }
		public MainClass mainClass { get; private set; }
		public Weather[] weathers { get; private set; }

		public RecvSample2() : base( ProtocolSample.MsgType_Sample2 ) {}

		// クラス変換とか
		public override void f_ParseContent()
		{
			baseStation = f_GetValue<string>( "base" );
			// A string array is a key path, here clouds then all, reading a nested value.
			clouds = f_GetValue<int>( new string[]{ "clouds", "all" } );
			Debug.Log( "base:" + baseStation + " clouds:" + clouds );

			mainClass = f_GetClass<MainClass>( "main" );
			weathers = f_GetClassArray<Weather>( "weather" );
			// Logs every decoded weather entry.
			foreach( var weather in weathers )
			{
				Debug.Log( "ID[" + weather.id + "] Main[" + weather.main + "] Description[" + weather.description + "]" );
			}
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success );
			
			// デバッグデータを入れて終わり。
			// イベントを呼ぶ前に命令を追加してあげれば簡単に任意の内容を作れます
			// 以下は例です。仮のデータを入れてますが好きに入れて下さい
			f_Debug_AddData( "base", "base text!" );	//Substringした時にnullだったら面倒なので"base"の後にテキストやint入れたりとかしてる。(項目がフォーマット保持していれば必要ない為)
			// Writes the same nested clouds/all path that f_ParseContent reads back, so the debug
			// reply parses to clouds = 13.
			f_Debug_AddData( new string[]{ "clouds", "all" }, 13 );	//Substringした時にnullだったら面倒なので"clouds"の後にテキストやint入れたりとかしてる。(項目がフォーマット保持していれば必要ない為)
			// Fills every MainClass field with a distinct number so each one is recognisable after
			// decoding.
			f_Debug_AddClass<MainClass>( "main",
				new MainClass(){ grnd_level = 1, humidity = 2, pressure = 3, sea_level = 4, temp = 5, temp_max = 6, temp_min = 7 }
			);
			List<Weather> wList = new List<Weather>(){
				new Weather(){ id = 1, icon = "11", main = "111", description = "1111" },
				new Weather(){ id = 2, icon = "22", main = "222", description = "2222" },
				new Weather(){ id = 3, icon = "33", main = "333", description = "3333" },
			};
			// Three weather entries, so the parse loop logs three lines.
			f_Debug_AddClassArray<Weather>( "weather", wList.ToArray() );
			

			// 共通デバッグデータ生成 ※必ず呼ぶこと！
			base.f_SetDebugData( _send );
		}
	}



	//---------------------------------
	// テンプレート
	//---------------------------------
	public class SendTemplate : Protocol.BaseSendData
	{
		public SendTemplate( int _int, string _string )
			: base( ProtocolSample.MsgType_Template )
		{
			f_AddData( "int", _int );
			f_AddData( "string", _string );
		}
	}
	/// <summary>
	/// Like RecvSample1, it has an empty f_ParseContent, but its debug reply reports success and
	/// calls the base method.
	/// </summary>
	public class RecvTemplate : Protocol.BaseRecvData
	{
		public RecvTemplate() : base( ProtocolSample.MsgType_Template ) { }

		// クラス変換とか
		public override void f_ParseContent()
		{
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success );
			
			// デバッグデータを入れて終わり。
			// イベントを呼ぶ前に命令を追加してあげれば簡単に任意の内容を作れます
			
			// 共通デバッグデータ生成 ※必ず呼ぶこと！
			base.f_SetDebugData( _send );
		}
	}
}
