/*
 * Reads an HTTP reply as JSON into dicData, for access through the NetworkRecvDataMini readers.
 * Plain bodies are deserialized from text, while compressed bodies are decoded, turned into UTF-8
 * text and sent down the same text path. The debug setters serialize mock data into that path
 * before calling f_ParseContent.
 */
using UnityEngine;
using System.Collections;

namespace Protocol
{
	public class NetworkRecvDataJson : NetworkRecvDataMini
	{
		public NetworkRecvDataJson(string _type) : base(_type)
		{
		}

		/// <summary>
		/// レスポンスパース
		/// </summary>
		/// <param name="_www"></param>
		public override void f_ParseResult(WWW _www)
		{
			// f_AnalisysHeader always resets protection to None, so the branch below turns on the
			// compression header alone.
			f_AnalisysHeader();

			//圧縮されていない かつ 暗号化されていない
			if (dataCompress == NetworkManager.CompressType.None &&
				dataProtection == NetworkManager.ProtectionType.None)
			{
				f_ParseResultText( _www.text );
			}
			else
			{
				f_ParseResultBinary( _www.bytes );
			}
		}

		/// <summary>
		/// レスポンスパース(テキスト)
		/// </summary>
		/// <param name="_text"></param>
		public override void f_ParseResultText(string _text)
		{
			//リアルタイム通信ログ
			if (networkLog) {
				DeviceLog.f_Log( "(Recv)" + _text + string.Empty );
			}

			// Text that is not a JSON object leaves dicData null and recvResult unchanged.
			dicData = MiniJSON.Json.Deserialize( _text ) as System.Collections.IDictionary;
			if (dicData != null)
			{
				recvResult = true;
			}
			else
			{
				Debug.LogWarning( "Json Deserialize Error!!\n" + _text );
			}
		}

		/// <summary>
		/// レスポンスパース(バイナリ)
		/// </summary>
		/// <param name="_binary"></param>
		public override void f_ParseResultBinary(byte[] _binary)
		{
			// With no compression, f_DecodeData returns the bytes as they are.
			f_ParseResultText( System.Text.Encoding.UTF8.GetString( f_DecodeData( _binary ) ) );
		}

		/// <summary>
		/// デバッグ用データ格納
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(NetworkSendData _send)
		{
			f_ParseResultText( MiniJSON.Json.Serialize( dicDebugData ) );
			f_ParseContent();
		}

		/// <summary>
		/// デバッグ用Dictionaryデータ格納
		/// </summary>
		/// <param name="_dicData"></param>
		public virtual void f_SetDebugDictionary(System.Collections.IDictionary _dicData)
		{
			f_ParseResultText( MiniJSON.Json.Serialize( _dicData ) );
			f_ParseContent();
		}

		/// <summary>
		/// デバッグ用Json格納
		/// </summary>
		/// <param name="_json"></param>
		public virtual void f_SetDebugJsonText(string _json)
		{
			f_ParseResultText( _json );
			f_ParseContent();
		}

		/// <summary>
		/// デバッグ用アセットからJson格納
		/// </summary>
		/// <param name="_assets"></param>
		/// <param name="_name"></param>
		public virtual void f_SetDebugJsonText(TextAsset[] _assets, string _name)
		{
			foreach( TextAsset asset in _assets )
			{
				// Only the first asset whose name matches exactly is loaded; with no match nothing
				// is stored and f_ParseContent does not run.
				if (asset != null && asset.name.Equals( _name ))
				{
					f_SetDebugJsonText( asset.text );
					break;
				}
			}
		}
	}
}
