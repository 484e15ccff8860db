/*
 * The shared base for the board server's MsgPack requests and replies. Each request takes a
 * process-wide sequence number when it is built, and adds it to its data under
 * NetworkManager.SequenceKey before it goes out as a GET query or a binary POST. A POST also gets
 * its session, platform, compression and format headers at that point. A reply reads its "info"
 * block into a BaseCommon on first use, derives success, error and time from it, and maps it to an
 * ApiStatus.
 */
using UnityEngine;
using System.Collections.Generic;

//===================================================================
//
// 보드 서버 프로토콜
//
namespace Protocol
{
	//===================================================================
	//
	// Business Client to Server
	//
	public class BaseSendData : NetworkSendDataMsgPack
	{
		/// <summary>
		/// Number taken from the shared counter when this instance was built; it stays fixed, so
		/// every re-send of the same request carries the same value.
		/// </summary>
		private int setSequenceNo;
		/// <summary>
		/// Shared by all requests and never reset: the first request gets 1, the second 2, and so
		/// on.
		/// </summary>
		private static int sequenceNo = 1;
		
		protected bool addSequence = true;
		protected bool checkDate = true;


		public bool isCheckDate { get { return checkDate; } }
		
		//-------------------------------------------------------
		public BaseSendData( string _api ) : base( _api )
		{
			f_SetSequenceNo();
		}
		
		
		public BaseSendData( string _url, string _api ) : base( _url, _api )
		{
			f_SetSequenceNo();
		}
		
		
		private void f_SetSequenceNo() {
			setSequenceNo = sequenceNo;
			sequenceNo ++;
		}
		
		
		/// <summary>
		/// Runs just before the binary POST body is built. LZF and LZ4 are exclusive, so at most
		/// one compression header is added. The JSON content type is declared only when the body is
		/// neither compressed nor protected, and the MsgPack header is added in every case.
		/// </summary>
		protected virtual void f_SetBaseHeader()
		{
			if ( addSession ) {
				f_AddHeader( NetworkManager.HeaderSession, NetworkManager.accessToken );
			}
			if ( addPlatform ) {
				f_AddHeader( "platform", NetworkManager.market );
			}
			
			if ( dataCompress == NetworkManager.CompressType.LZF ) {
				f_AddHeader( NetworkManager.HeaderCompressF, "1" );
			} else if ( dataCompress == NetworkManager.CompressType.LZ4 ) {
				f_AddHeader( NetworkManager.HeaderCompress4, "1" );
			}
			
			if ( dataCompress == NetworkManager.CompressType.None && dataProtection == NetworkManager.ProtectionType.None ) {
				f_AddHeader( "CONTENT-TYPE", "application/json; charset=UTF-8" );
			}
			
			f_AddHeader( NetworkManager.HeaderMsgPack, "1" );
		}
		

		
		public override string f_GetUrlGetText()
		{
			if ( addSequence ) {
				// The number is added only if the key is absent, so a value a subclass set itself
				// is kept and a repeated call does not add it twice.
				if ( dicData == null || ! dicData.Contains( NetworkManager.SequenceKey ) ) {
					f_AddData( NetworkManager.SequenceKey, setSequenceNo.ToString() );
				}
			}
			
			return base.f_GetUrlGetText();
		}
		
		
		public override void f_GetDataPostBinary(out byte[] _postData, out Dictionary<string, string> _dicHeader)
		{
			f_SetBaseHeader();
			
			if ( addSequence ) {
				if ( dicData == null || ! dicData.Contains( NetworkManager.SequenceKey ) ) {
					f_AddData( NetworkManager.SequenceKey, setSequenceNo.ToString() );
				}
			}
			
			base.f_GetDataPostBinary(out _postData, out _dicHeader);
		}
		
		
		public override void f_SetRemainedText(string _remainedText)
		{
			base.f_SetRemainedText(_remainedText);
			
			// Removing the key after the base call lets the next f_GetUrlGetText or
			// f_GetDataPostBinary add it again, with the same setSequenceNo.
			if ( dicData.Contains( NetworkManager.SequenceKey ) ) {
				dicData.Remove( NetworkManager.SequenceKey );
			}
		}
	}
	
	
	//===================================================================
	//
	// Busniess Server to Client
	//
	public class BaseRecvData : NetworkRecvDataMsgPack
	{
		//-------------------------------------------------------
		public BaseRecvData( string _type ) : base( _type ) {
			
		}
		


		/// <summary>
		/// A reply succeeds only when common.error is "0". With no "info" block, errorCode is null,
		/// so isSystemError is true and the reply counts as failed.
		/// </summary>
		public bool isSuccess { get { return ! isSystemError && ! isLogicError; } }
		public bool isSystemError { get { return errorCode != "0"; } }
		public bool isLogicError { get { f_ParseCommon(); return common != null ? common.error != "0" : false; } }
		public string errorCode { get { f_ParseCommon(); return common != null ? common.error : null; } }
		/// <summary>
		/// Parsed from the string in the "info" block; -1 when that block is absent.
		/// </summary>
		public long serverTime { get { f_ParseCommon(); return common != null ? long.Parse( common.time ) : -1; } }
		public long updateTime { get { return f_GetValue< long >( "access_time", 0 ); } }
		/// <summary>
		/// Thirty seconds before serverTime: a serverTime of 1000 gives 970, and a missing block
		/// gives -31.
		/// </summary>
		public long cacheTime { get { return serverTime - 30; } }

		
		public override long f_GetServerTime()
		{
			return serverTime;
		}


		// Message Decode
		public override void f_ParseResult( WWW _www )
		{
			base.f_ParseResult( _www );
		}
		
		
		/// <summary>
		/// Maintenance wins over any error code. Error "0" gives Success, "1" a lost session, and
		/// any other value Failed. Without an "info" block, a failed HTTP request is Failed, while
		/// a successful one only logs a warning and counts as Success.
		/// </summary>
		public override void f_SetApiStatus()
		{
			f_ParseCommon();
			
			if ( common != null ) {
				if ( common.maintenance == "1" ) {
					apiStatus = NetworkRecvDataHttp.ApiStatus.Maintenance;
				} else {
					switch ( errorCode ) {
					case "0"		: if ( ! isLogicError ) apiStatus = NetworkRecvDataHttp.ApiStatus.Success;
										else apiStatus = NetworkRecvDataHttp.ApiStatus.Failed;
										break;
					case "1"		: apiStatus = NetworkRecvDataHttp.ApiStatus.LostSession; break;

					default			: apiStatus = NetworkRecvDataHttp.ApiStatus.Failed; break;
					}
				}
				
			} else if ( ! httpSuccess ) {
				apiStatus = NetworkRecvDataHttp.ApiStatus.Failed;
				
			} else {
				Debug.LogWarning( "unknown server connect" );
				apiStatus = NetworkRecvDataHttp.ApiStatus.Success;
			}
		}
		

		/// <summary>
		/// Reads the block once and caches it; while it is still null, every property access tries
		/// again.
		/// </summary>
		private void f_ParseCommon()
		{
			if ( common == null ) {
				common = this.f_GetClass< BaseCommon >( "info" );
			}
		}
		
		
		public override void f_SetDebugData(NetworkSendData _send)
		{
			// The mock "info" block is added only if a subclass has not already supplied one, also to
			// a reply that carries nothing else. Its time is one second behind the client's server
			// clock.
			if ( dicDebugData == null || ! dicDebugData.Contains( "info" ) ) {
				this.f_Debug_AddClass( "info", new BaseCommon() {
					error = "0",
					id = "61d3299f",
					host = "mock",
					db_type = "2",
					time = ( PlayerData.f_ServerUnixTime() - 1 ).ToString(),
					maintenance = "0",
				} );
			}
			
			base.f_SetDebugData(_send);
		}
		
		
		//
		// [receive msgpack dictionary key] = name
		//
		
		private BaseCommon common;

		/// <summary>
		/// All fields arrive as strings, so time is parsed on read, and error and maintenance are
		/// compared with "0" and "1".
		/// </summary>
		public class BaseCommon
		{
			public string error;
			public string id;
			public string host;
			public string db_type;
			public string time;
			public string maintenance;
		}
	}
}
