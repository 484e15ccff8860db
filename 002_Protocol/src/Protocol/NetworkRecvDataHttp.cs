using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Protocol
{
	/// <summary>
	/// HTTP受信データ
	/// </summary>
	public class NetworkRecvDataHttp : NetworkRecvData
	{
		//HTTPレスポンスステータス
		public enum ApiStatus : int
		{
			Success,        //正常終了
			LostSession,    //セッションエラー
			Maintenance,	//メンテナンス
			Failed,         //NG。共通エラー以外
		}

		public NetworkRecvDataHttp(string _type) : base(_type)
		{
		}

		//HTTPレスポンスステータス
		public int httpStatusCode { get; protected set; }
		/// <summary>
		/// Only the exact code in NetworkManager.SuccessCode counts as success; any other status
		/// code, including other 2xx codes, is a failure.
		/// </summary>
		public bool httpSuccess { get { return (httpStatusCode == NetworkManager.SuccessCode); } }

		//API結果ステータス
		public ApiStatus apiStatus { get; protected set; }
		public bool apiSuccess { get { return apiStatus == ApiStatus.Success; } }

		//API実処理ステータス
		public int aptStatusDetail { get; protected set; }

		/// <summary>
		/// エラー情報
		/// </summary>
		public string errorInfo { get; protected set; }

		//受信ヘッダ
		public Dictionary<string, string> dicHeader { get; protected set; }

		/// <summary>
		/// Json or セッション情報格納用辞書
		/// </summary>
		public System.Collections.IDictionary dicData { get; protected set; }

		/// <summary>
		///API受信チェック
		/// </summary>
		protected bool apiErrorPaserContent = false;

		/// <summary>
		/// 受信データ格納
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetData(NetworkSendData _send)
		{
			// Only HTTP send data carries the www object and status code; any other type is logged
			// and the call returns with every field left at its initial value.
			NetworkSendDataHttp send = _send as NetworkSendDataHttp;
			if( send == null )
			{
				Debug.LogWarning( "class error.[" + _send + "]" );
				return;
			}

			//受信ヘッダ辞書設定
			dicHeader = send.www.responseHeaders;

			//Http結果ステータス設定
			httpStatusCode = send.httpStatusCode;

			//レスポンスパース
			f_ParseResult( send.www );

			//API結果ステータス設定
			f_SetApiStatus();

			//API規定通り正常にデータを受信できているかチェック
			if( apiSuccess || apiErrorPaserContent )
			{
				//コンテンツパース
				f_ParseContent();
			}
		}

		//圧縮方式
		protected NetworkManager.CompressType	dataCompress		= NetworkManager.CompressType.LZ4;
		//暗号方式
		protected NetworkManager.ProtectionType	dataProtection		= NetworkManager.ProtectionType.CBC;

		/// <summary>
		/// エラーデータ格納
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetErrorData(NetworkSendData _send)
		{
			NetworkSendDataHttp send = _send as NetworkSendDataHttp;
			if (send == null)
			{
				Debug.LogWarning("class error.[" + _send + "]");
				return;
			}

			//受信ヘッダ辞書設定
			dicHeader = send.www != null ? send.www.responseHeaders : null;

			//Http結果ステータス設定
			httpStatusCode = send.httpStatusCode;

			//API結果ステータス設定
			f_SetApiStatus();

			//エラー情報格納
			if (send.www != null)
			{
				errorInfo = send.www.error;
			}
			else
			{
				// A null www means no response was received at all, so a fixed message replaces
				// the missing WWW error text.
				errorInfo = "not connection.";
			}

			//接続失敗
			recvResult = false;
		}

		/// <summary>
		/// デバッグ用データ格納
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(NetworkSendData _send)
		{
		}

		/// <summary>
		/// デバッグ用ステータス設定
		/// </summary>
		/// <param name="_status"></param>
		/// <param name="_detailStatus"></param>
		public virtual void f_SetDebugStatus(ApiStatus _status, int _detailStatus=-1)
		{
			// A mock reply stands for one the server has answered over HTTP.
			httpStatusCode	= NetworkManager.SuccessCode;
			apiStatus	    = _status;
			aptStatusDetail = _detailStatus;
		}

		/// <summary>
		/// レスポンスパース
		/// </summary>
		/// <param name="_www"></param>
		public virtual void f_ParseResult(WWW _www)
		{
			// The header must be analysed first, because it decides the compression that
			// f_DecodeData applies to the body.
			f_AnalisysHeader();
			f_ParseResultText(_www.text);
			// Both text and bytes are stored; only the bytes pass through decompression, so the
			// text stays undecoded even when the body is compressed.
			f_ParseResultBinary(_www.bytes);
		}


		/// <summary>
		/// レスポンスパース(テキスト)
		/// </summary>
		/// <param name="_text"></param>
		public virtual void f_ParseResultText(string _text)
		{
			recvTextData = _text;
		}


		/// <summary>
		/// レスポンスパース(バイナリ)
		/// </summary>
		/// <param name="_binary"></param>
		public virtual void f_ParseResultBinary(byte[] _binary)
		{
			recvByteData = f_DecodeData( _binary );
		}


		/// <summary>
		/// API結果ステータス設定
		/// </summary>
		public virtual void f_SetApiStatus()
		{
			//Http結果が正常ならSuccess
			if (httpSuccess)
			{
				// A failed HTTP status leaves apiStatus unchanged, which is Failed after
				// f_InitProperty unless a debug status was set.
				apiStatus = ApiStatus.Success;
			}
		}


		/// <summary>
		/// プロパティ初期化
		/// </summary>
		protected override void f_InitProperty()
		{
			// This override does not call the base version, so the base fields keep their default
			// values instead of being reset here.
			httpStatusCode	= -1;
			apiStatus		= ApiStatus.Failed;
			aptStatusDetail = -1;
		}

		/// <summary>
		/// ヘッダ情報からデータ解析方法設定
		/// </summary>
		protected void f_AnalisysHeader()
		{
			// The field initializers are overwritten on every parse, so only the reply headers
			// decide compression. An LZF header takes precedence when both headers are present.
			dataCompress   = NetworkManager.CompressType.None;
			dataProtection = NetworkManager.ProtectionType.None;
			//GZIPは非専用PGで解凍できないためLZFを使用
			if (dicHeader.ContainsKey( NetworkManager.HeaderCompressF ))
			{
				dataCompress = NetworkManager.CompressType.LZF;
			}
			else if (dicHeader.ContainsKey( NetworkManager.HeaderCompress4 ))
			{
				dataCompress = NetworkManager.CompressType.LZ4;
			}
		}

		/// <summary>
		/// データ解析
		/// </summary>
		protected byte[] f_DecodeData( byte[] _bytes )
		{
			// 圧縮なしと暗号化なしの組み合わせは解析不要
			if (dataCompress == NetworkManager.CompressType.None &&
				dataProtection == NetworkManager.ProtectionType.None)
			{
			}
			else
			{
				//LZF解凍
				if (dataCompress == NetworkManager.CompressType.LZF)
				{
					return DataConverter.f_DecompressLzfFromMemory(_bytes);
				}
				//LZ4解凍
				else if (dataCompress == NetworkManager.CompressType.LZ4)
				{
					return DataConverter.f_DecompressLz4FromMemory_ForBradelinServer( _bytes );
				}
			}

			// Uncompressed data, and protection with no recognised compression, are returned
			// unchanged.
			return _bytes;
		}
	}
}
