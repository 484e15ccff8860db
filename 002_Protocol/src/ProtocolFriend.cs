/*
 * Defines the client side of the friend API. Awake binds each message path to the class that
 * parses its reply. Each Send class writes the request fields, and the paired Recv class reads the
 * reply's fields and can fill itself with made-up debug data built from the send object. A few
 * statics carry values from a request to its reply. The judge status and the removed sequence
 * numbers are stored when the send object is constructed and are read back by the reply. A sent
 * chat message is stored by the shoot debug reply and placed at the head of the next debug message
 * list for the same friend.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ProtocolFriend : MonoBehaviour
{
	/// <summary>
	/// Each Send constructor copies this into mockServer, so all nine requests switch together;
	/// false here.
	/// </summary>
	private const bool FRIEND_MOCK = false;

	/// <summary>
	/// Codes read from the send-request reply through RecvFriendRequest.result, which casts the raw
	/// int; a missing key gives 0, which is Success.
	/// </summary>
	public enum RequestResult
	{
		Success				= 0,
		BecomeFriend		= 1,
		BecomeSpecialFriend	= 2,
		UpdateSpecialFriend	= 3,
		ErrorMyBox			= 4,
		ErrorTargetBox		= 5,
		ErrorSpecialCode	= 6,
		ErrorStatus			= 7,
		ErrorOther			= 99
	}

	/// <summary>
	/// Per-request codes in a judge reply, exposed by ResponseResultData.enumResult from the raw
	/// int.
	/// </summary>
	public enum ResponseResult
	{
		Success = 0,
		BecomeFriend = 1,
		BecomeSpecialFriend	= 2,
		ErrorMyBox = 3,
		ErrorTargetBox = 4,
		ErrorAlreadyCancel = 5,
		ErrorAlreadyFriend = 6,
		ErrorAlreadyExpire = 7,
		ErrorOther = 99
	}

	/// <summary>
	/// Sent as the int judge_type; None is only the starting value of sendResponse before any judge
	/// request is built.
	/// </summary>
	public enum ResponseStatus
	{
		OK		= 1,
		NG		= 2,
		Cancel	= 3,
		None	= 4
	}

	/// <summary>
	/// Written by the SendFriendResponse constructor and read by RecvFriendResponse.send_status, so
	/// a reply reports the most recently constructed judge status; building a second judge request
	/// before the first reply is read overwrites it.
	/// </summary>
	public static ResponseStatus sendResponse = ResponseStatus.None;
	/// <summary>
	/// Written by the SendFriendRemove constructor with the caller's array reference and returned
	/// by RecvFriendRemove.remove_seq_num; it starts as an empty array.
	/// </summary>
	public static int[] sendRemoveSeq = new int[] {};
	/// <summary>
	/// -1 means no pending shot message; set by the shoot debug reply and reset to -1 once the
	/// message-list debug reply has placed it.
	/// </summary>
	private static int shootSeqNum = -1;
	private static string shootMessage = string.Empty;

	/// <summary>
	/// Each path serves both as the message type a Send object is built with and as the key Awake
	/// registers its Recv class under, so the two stay paired only while they share the same
	/// property.
	/// </summary>
	public static string	MsgType_List { get { return "friend/get-friend-data"; } }
	public static string	MsgType_RequestList { get { return "friend/get-friend-request-data"; } }
	public static string	MsgType_SendRequest { get { return "friend/send-request"; } }
	public static string	MsgType_SendResponse { get { return "friend/judge-request"; } }
	public static string	MsgType_Remove { get { return "friend/remove-friend"; } }
	public static string	MsgType_SpecialCode { get { return "friend/update-special-code"; } }
	public static string	MsgType_Expand { get { return "friend/extend-limit"; } }
	public static string	MsgType_MessageList { get { return "friend/get-message-data"; } }
	public static string	MsgType_MessageShoot { get { return "friend/send-message"; } }


	/// <summary>
	/// Registers all nine reply classes, one per path property.
	/// </summary>
	private void Awake()
	{
		NetworkManager.f_RegisterMessageType(MsgType_List, typeof(RecvFriendList));
		NetworkManager.f_RegisterMessageType(MsgType_RequestList, typeof(RecvFriendRequestList));
		NetworkManager.f_RegisterMessageType(MsgType_SendRequest, typeof(RecvFriendRequest));
		NetworkManager.f_RegisterMessageType(MsgType_SendResponse, typeof(RecvFriendResponse));
		NetworkManager.f_RegisterMessageType(MsgType_Remove, typeof(RecvFriendRemove));
		NetworkManager.f_RegisterMessageType(MsgType_SpecialCode, typeof(RecvFriendSpecialCode));
		NetworkManager.f_RegisterMessageType(MsgType_Expand, typeof(RecvFriendExpand));
		NetworkManager.f_RegisterMessageType(MsgType_MessageList, typeof(RecvFriendMessageList));
		NetworkManager.f_RegisterMessageType(MsgType_MessageShoot, typeof(RecvFriendMessageShoot));
	}

	public class SendFriendList : Protocol.BaseSendData
	{
		public SendFriendList(long _time = 0) : base(MsgType_List)
		{
			// Defaults to 0 when the caller passes no time.
			f_AddData<long>("last_time", _time);
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendList : Protocol.BaseRecvData
	{
		public PlayerData.FriendInfo[] friends;

		public RecvFriendList() : base(MsgType_List) {}
		/// <summary>
		/// The default argument makes a missing key read as 0.
		/// </summary>
		public int remain_bonus_count { get { return f_GetValue<int>("remain_bonus_count", 0); } }
		public int max_friend_count { get { return f_GetValue<int>("max_friend_count", 0); } }

		public override void f_ParseContent()
		{
			friends = f_GetClassArray<PlayerData.FriendInfo>("friend_data");
		}

		/// <summary>
		/// Fabricates a success reply with a bonus count of 1 to 49, a limit of 50 to 99 and ten
		/// friends.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData<int>("remain_bonus_count", UnityEngine.Random.Range(1, 50));
			f_Debug_AddData<int>("max_friend_count", UnityEngine.Random.Range(50, 100));

			int imax = CharacterDB.characterTable.Count;
			long now = PlayerData.f_ServerUnixTime();

			List<PlayerData.FriendInfo> list = new List<PlayerData.FriendInfo>();
			for (int i = 0; i < 10; i++)
			{
				// Random.Range with ints excludes the upper bound, so the index runs from 1 to
				// imax-1 and table entry 0 is never picked.
				int index = UnityEngine.Random.Range(1, imax);
				PlayerData.FriendInfo friend = new PlayerData.FriendInfo();
				// IDs run from friend-10000 to friend-10009, and names from friend.1 to friend.10.
				friend.open_user_id = string.Format("friend-{0}", 10000 + i);
				friend.user_name = string.Format("friend.{0}", 1 + i);
				friend.profile_character_id = CharacterDB.characterTable[index].character_id;
				friend.user_level = UnityEngine.Random.Range(1, 99);
				friend.friend_type = friend.user_level % 2 + 1;
				// Last login falls between 10 seconds and 864000 seconds (ten days) before the
				// server time.
				friend.last_login_time = now - UnityEngine.Random.Range(10, 864000);
				friend.friend_seq_num = UnityEngine.Random.Range(1, System.Int32.MaxValue);
				friend.friend_type = index % 2 + 1;
				friend.status = 0;
				friend.unread_message_count = 0;
				list.Add(friend);
			}

			f_Debug_AddClassArray<PlayerData.FriendInfo>("friend_data", list.ToArray());

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendRequestList : Protocol.BaseSendData
	{
		public SendFriendRequestList() : base(MsgType_RequestList)
		{
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendRequestList : Protocol.BaseRecvData
	{
		public PlayerData.FriendRequestInfo[] send_requests;
		public PlayerData.FriendRequestInfo[] recv_requests;

		public RecvFriendRequestList() : base(MsgType_RequestList) {}

		public override void f_ParseContent()
		{
			send_requests = f_GetClassArray<PlayerData.FriendRequestInfo>("send_request_data");
			recv_requests = f_GetClassArray<PlayerData.FriendRequestInfo>("recv_request_data");
		}

		/// <summary>
		/// Fabricates ten requests and splits them by level parity, so a level of 42 goes to
		/// send_request_data and a level of 37 goes to recv_request_data.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			int imax = CharacterDB.characterTable.Count;
			long now = PlayerData.f_ServerUnixTime();

			List<PlayerData.FriendRequestInfo> send_list = new List<PlayerData.FriendRequestInfo>();
			List<PlayerData.FriendRequestInfo> recv_list = new List<PlayerData.FriendRequestInfo>();
			for (int i = 0; i < 10; i++)
			{
				int index = UnityEngine.Random.Range(1, imax);
				PlayerData.FriendRequestInfo request = new PlayerData.FriendRequestInfo();
				request.request_seq_num = UnityEngine.Random.Range(1, System.Int32.MaxValue);
				request.open_user_id = string.Format("request-{0}", 20000 + i);
				request.friend_type = index % 2 + 1;
				request.user_name = string.Format("request.{0}", 1 + i);
				request.profile_character_id = CharacterDB.characterTable[index].character_id;
				request.user_level = UnityEngine.Random.Range(1, 99);
				request.last_login_time = now - UnityEngine.Random.Range(10, 864000);
				// The expiry falls one to seven days after the server time, from 86400 to 604800
				// seconds.
				request.expire_time = now + UnityEngine.Random.Range(86400, 604800);
				if ((request.user_level % 2) == 0)
				{
					send_list.Add(request);
				}
				else
				{
					recv_list.Add(request);
				}
			}

			f_Debug_AddClassArray<PlayerData.FriendRequestInfo>("send_request_data", send_list.ToArray());
			f_Debug_AddClassArray<PlayerData.FriendRequestInfo>("recv_request_data", recv_list.ToArray());

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendRequest : Protocol.BaseSendData
	{
		/// <summary>
		/// The special_code key is left out for both null and empty strings.
		/// </summary>
		public SendFriendRequest(string _openID, string _specialCode = null)
			: base(MsgType_SendRequest)
		{
			f_AddData<string>("target_open_user_id", _openID);
			if (!string.IsNullOrEmpty(_specialCode))
			{
				f_AddData<string>("special_code", _specialCode);
			}
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendRequest : Protocol.BaseRecvData
	{
		public PlayerData.FriendInfo[] friends;
		public PlayerData.FriendRequestInfo[] requests;

		public RecvFriendRequest() : base(MsgType_SendRequest) {}

		public RequestResult result { get { return (RequestResult)f_GetValue<int>("result", 0); } }
		public int remain_bonus_count { get { return f_GetValue<int>("remain_bonus_count", 0); } }
		public int is_get_bonus { get { return f_GetValue<int>("is_get_bonus", 0); } }

		public override void f_ParseContent()
		{
			friends = f_GetClassArray<PlayerData.FriendInfo>("friend_data");
			// The reply's request list is read only from send_request_data, the outgoing requests.
			requests = f_GetClassArray<PlayerData.FriendRequestInfo>("send_request_data");
		}

		/// <summary>
		/// The mock picks one of three branches: the target is already a friend, the target has a
		/// pending request, or the target is unknown.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			SendFriendRequest send = _send as SendFriendRequest;
			string openID = send.f_DebugGetData<string>("target_open_user_id");
			string special = send.f_DebugGetData<string>("special_code");
			List<PlayerData.FriendInfo> friend = null;
			List<PlayerData.FriendRequestInfo> request = null;

			int imax = CharacterDB.characterTable.Count;
			long now = PlayerData.f_ServerUnixTime();

			bool isGet = false;
			int bonus = PlayerData.other.remain_bonus_count;
			int result = 0;
			// An existing friend gives ErrorOther if it is already isNyacode or no special code
			// was sent. Otherwise the result is BecomeSpecialFriend and one bonus is spent if any
			// remain. For example, a bonus of 3 becomes 2 with is_get_bonus 1, while a bonus of 0
			// stays 0 with is_get_bonus 0.
			if (PlayerData.dicFriend.ContainsKey(openID))
			{
				if (PlayerData.dicFriend[openID].isNyacode || string.IsNullOrEmpty(special))
				{
					result = (int)RequestResult.ErrorOther;
				}
				else
				{
					result = (int)RequestResult.BecomeSpecialFriend;
					if (bonus > 0)
					{
						isGet = true;
						--bonus;
					}
				}
			}
			else if (PlayerData.dicFriendRequest.ContainsKey(openID))
			{
				// A pending request that was received turns into a new friend entry copied from
				// its profile fields. A request we sent adds nothing. In both cases the result
				// stays 0 (Success).
				PlayerData.FriendRequestInfo r = PlayerData.dicFriendRequest[openID];
				if (!r.isSend)
				{
					friend = new List<PlayerData.FriendInfo>();
					PlayerData.FriendInfo f = new PlayerData.FriendInfo();
					f.open_user_id = openID;
					f.user_name = r.user_name;
					f.profile_character_id = r.profile_character_id;
					f.user_level = r.user_level;
					f.last_login_time = r.last_login_time;
					f.status = 0;
					f.unread_message_count = 0;
					friend.Add(f);
				}
			}
			else
			{
				// An unknown target becomes a new outgoing request with a random profile. Here the
				// index range starts at 0, so every table entry can be picked.
				request = new List<PlayerData.FriendRequestInfo>();
				PlayerData.FriendRequestInfo r = new PlayerData.FriendRequestInfo();
				r.open_user_id = openID;
				r.user_name = string.Format("new.{0}", openID);
				int index = UnityEngine.Random.Range(0, imax);
				r.profile_character_id = CharacterDB.characterTable[index].character_id;
				r.user_level = UnityEngine.Random.Range(1, 99);
				r.isSend = true;
				r.last_login_time = now - UnityEngine.Random.Range(10, 864000);
				r.expire_time = now + UnityEngine.Random.Range(86400, 604800);
				request.Add(r);
			}

			f_Debug_AddData<int>("remain_bonus_count", bonus);
			f_Debug_AddData<int>("is_get_bonus", isGet ? 1 : 0);
			f_Debug_AddData<int>("result", result);

			// The mock returns the full current friend set and the sent requests plus any new entry,
			// not just the delta; received requests are not sent ones and stay out.
			List<PlayerData.FriendInfo> f1 = new List<PlayerData.FriendInfo>(PlayerData.dicFriend.Values);
			if (friend != null)
			{
				f1.AddRange(friend);
			}
			f_Debug_AddClassArray<PlayerData.FriendInfo>("friend_data", f1.ToArray());

			List<PlayerData.FriendRequestInfo> f2 = new List<PlayerData.FriendRequestInfo>(PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend));
			if (request != null)
			{
				f2.AddRange(request);
			}
			f_Debug_AddClassArray<PlayerData.FriendRequestInfo>("send_request_data", f2.ToArray());

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	/// <summary>
	/// One element of result_data per judged request, with the raw result int beside its enum view.
	/// </summary>
	public class ResponseResultData
	{
		public int request_seq_num;
		public int friend_seq_num;
		public int result;

		public ResponseResult enumResult { get { return (ProtocolFriend.ResponseResult)result; } }
	}

	public class SendFriendResponse : Protocol.BaseSendData
	{
		/// <summary>
		/// The status is stored in the static as the request is built, so RecvFriendResponse can
		/// report it later.
		/// </summary>
		public SendFriendResponse(int[] _seqNums, ProtocolFriend.ResponseStatus _status)
			: base(ProtocolFriend.MsgType_SendResponse)
		{
			f_AddData<int[]>("request_seq_num", _seqNums);
			f_AddData<int>("judge_type", (int)_status);
			ProtocolFriend.sendResponse = _status;
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendResponse : Protocol.BaseRecvData
	{
		public ResponseResultData[] results;

		public RecvFriendResponse() : base(ProtocolFriend.MsgType_SendResponse){}

		/// <summary>
		/// This comes from the static set at send time, not from the reply data.
		/// </summary>
		public ResponseStatus send_status { get { return ProtocolFriend.sendResponse; } }
		public int remain_bonus_count { get { return f_GetValue<int>("remain_bonus_count", 0); } }

		public override void f_ParseContent()
		{
			results = f_GetClassArray<ResponseResultData>("result_data");
		}

		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			SendFriendResponse send = _send as SendFriendResponse;
			// Reads judge_type back from the send object; whatever the status, result_data is
			// returned as an empty array.
			ResponseStatus status = (ResponseStatus)send.f_DebugGetData<int>("judge_type");
			List<ResponseResultData> friend = new List<ResponseResultData>();
			switch (status)
			{
			case ResponseStatus.OK:
				break;
			case ResponseStatus.NG:
			case ResponseStatus.Cancel:
				break;
			}

			f_Debug_AddClassArray<ResponseResultData>("result_data", friend.ToArray());

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendRemove : Protocol.BaseSendData
	{
		public SendFriendRemove(int[] _seqNums)
			: base(MsgType_Remove)
		{
			f_AddData<int[]>("friend_seq_num", _seqNums);
			// Stores the same array reference, so changing the caller's array later also changes
			// what remove_seq_num returns.
			ProtocolFriend.sendRemoveSeq = _seqNums;
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendRemove : Protocol.BaseRecvData
	{
		public RecvFriendRemove() : base(MsgType_Remove){}
		/// <summary>
		/// Reflects the most recent SendFriendRemove, not anything in the reply.
		/// </summary>
		public int[] remove_seq_num { get { return ProtocolFriend.sendRemoveSeq; } }

		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendExpand : Protocol.BaseSendData
	{
		/// <summary>
		/// Sends the current limit and jewel count as the client sees them.
		/// </summary>
		public SendFriendExpand(int _nowMax, int _nowJewel)
			: base(MsgType_Expand)
		{
			f_AddData<int>("now_max", _nowMax);
			f_AddData<int>("now_jewel", _nowJewel);
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendExpand : Protocol.BaseRecvData
	{
		public RecvFriendExpand() : base(MsgType_Expand){}
		public int max_friends { get { return f_GetValue<int>("max_friend_count", 0); } }
		/// <summary>
		/// The string array is a nested key path, jewel_data then paid_jewel_count.
		/// </summary>
		public int paid_jewel { get { return f_GetValue<int>(new string[]{"jewel_data", "paid_jewel_count"}, 0); } }
		public int free_jewel { get { return f_GetValue<int>(new string[]{"jewel_data", "free_jewel_count"}, 0); } }

		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			// The mock raises the limit by 5 and lowers paid jewels by 1 and free jewels by 2,
			// clamping to 0. For example, paid 1 becomes 0 and free 5 becomes 3.
			f_Debug_AddData<int>("max_friend_count", PlayerData.other.max_friend_count + 5);
			f_Debug_AddData<int>(new string[]{"jewel_data", "paid_jewel_count"}, PlayerData.player.paid_jewel > 1 ? PlayerData.player.paid_jewel - 1 : 0);
			f_Debug_AddData<int>(new string[]{"jewel_data", "free_jewel_count"}, PlayerData.player.free_jewel > 2 ? PlayerData.player.free_jewel - 2 : 0);

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendMessageList : Protocol.BaseSendData
	{
		/// <summary>
		/// last_message_seq_num marks where the client's known messages end.
		/// </summary>
		public SendFriendMessageList(int _friendSeqNum, int _lastMsgSeqNum)
			: base(MsgType_MessageList)
		{
			f_AddData<int>("friend_seq_num", _friendSeqNum);
			f_AddData<int>("last_message_seq_num", _lastMsgSeqNum);
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendMessageList : Protocol.BaseRecvData
	{
		public PlayerData.FriendMessage[] messages;

		public RecvFriendMessageList() : base(MsgType_MessageList){}

		public int friend_seq_num { get { return f_GetValue<int>("friend_seq_num", 0); } }

		public override void f_ParseContent()
		{
			messages = f_GetClassArray<PlayerData.FriendMessage>("message_data");
		}

		/// <summary>
		/// Fabricates the message list for the requested friend and echoes its sequence number
		/// back.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			SendFriendMessageList send = _send as SendFriendMessageList;
			int seqNum = send.f_DebugGetData<int>("friend_seq_num");
			f_Debug_AddData<int>("friend_seq_num", seqNum);

			List<PlayerData.FriendMessage> friend = new List<PlayerData.FriendMessage>();

			long now = PlayerData.f_ServerUnixTime();

			int count = 1;	// settingで送った人以外、最低1通は入れたい
			PlayerData.FriendMessageBox box = PlayerData.f_GetMessageBox(seqNum);
			// The count stays at 1 when the friend already has at least two messages; otherwise it
			// is a random 2 to 9, because the upper bound is excluded.
			if ((box == null) || (box.listMessage.Count < 2))
			{
				count = UnityEngine.Random.Range(2, 10);
			}
			// A stored shot message for this friend is placed first and the statics are reset, so
			// it appears only once, and it uses up one slot of the count. For example, with four
			// stored messages and a count of 1, the shot message gets sequence 4 and no random
			// messages follow.
			if (ProtocolFriend.shootSeqNum == seqNum)	// 打ったメッセージがあった場合
			{
				PlayerData.FriendMessage newMsg = new PlayerData.FriendMessage();
				newMsg.friend_seq_num = seqNum;
				// The list is still empty here, so the sequence equals the stored message count
				// and the send time is the current server time.
				newMsg.message_seq_num = friend.Count + (box == null ? 0 : box.listMessage.Count);
				newMsg.message = ProtocolFriend.shootMessage;
				newMsg.send_time = now - friend.Count;
				newMsg.message_type = 1;	// from player
				friend.Add(newMsg);
				ProtocolFriend.shootSeqNum = -1;
				ProtocolFriend.shootMessage = string.Empty;
				--count;
			}

			// A fixed pool of sample texts; each generated message picks one uniformly.
			string[] message = new string[]
			{
				"タッカラプトポッポルンガプピリットパロ",
				"3.141592653589793238",
				"12345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890",
				"１４０文字６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０",
				"おじさんのりんごをかじったねずみを捕まえた猫の尻尾を踏んづけた犬がくわえてきた棒を切ったおじさんのりんご\nをかじったねずみを捕まえた猫の尻尾を踏んづけた犬がくわえてきた棒を切ったおじさんのりんご",
				"ないたいくすぷっちとてぽ",
				"貴様見ているな？",
				"めそ",
				"おいすー",
				"ぽこたんインしたお",
				"さすが忍者きたない",
				"確定的に明らか",
				"どちらかというと大反対",
				"それほどでもない",
				"俺の怒りが有頂天",
				"おいィ？",
				"何いきなり話しかけてきてるわけ？",
				"ほう経験が生きたな",
				"時すでに時間切れ",
				"まじうけるー",
				"ねぇねぇ",
				"聞いてる？",
				"っっw",
				"そういうところあるよ",
				"えー？",
				"ラーメン食べたい",
				"じゃがいもは野菜",
				"おい、にゃんともミッションやれよ",
				"にゃんともミッションまだー！？",
				"俺より点数取るんじゃねーよ",
				"これ以上ハイスコア更新するなよ！\nにゃんともミッションはやれよ！",
				"プロフィールの猫どやって取ったの？課金？"
			};
			for (int i = 0; i < count; i++)
			{
				PlayerData.FriendMessage newMsg = new PlayerData.FriendMessage();
				newMsg.friend_seq_num = seqNum;
				// Sequence numbers continue from the stored message count, and each message is
				// sent one second earlier than the one before it.
				newMsg.message_seq_num = i + (box == null ? 0 : box.listMessage.Count);
				newMsg.message = message[UnityEngine.Random.Range(0, message.Length)];
				newMsg.send_time = now - (i + 1);
				// The first message is always type 2. Later ones draw 1 to 9: odd draws give 2 and
				// even draws give 1.
				newMsg.message_type = ((i == 0) ? 2 : ((UnityEngine.Random.Range(1, 10) % 2) + 1));	// from target/system or player
				friend.Add(newMsg);
			}

			f_Debug_AddClassArray<PlayerData.FriendMessage>("message_data", friend.ToArray());

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendMessageShoot : Protocol.BaseSendData
	{
		public SendFriendMessageShoot(int _seqNum, string _message)
			: base(MsgType_MessageShoot)
		{
			f_AddData<int>("friend_seq_num", _seqNum);
			f_AddData<string>("message", _message);
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendMessageShoot : Protocol.BaseRecvData
	{
		public RecvFriendMessageShoot() : base(MsgType_MessageShoot){}

		/// <summary>
		/// Stores the friend and the text so that the next message-list mock for that friend
		/// includes them.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			SendFriendMessageShoot send = _send as SendFriendMessageShoot;
			ProtocolFriend.shootSeqNum = send.f_DebugGetData<int>("friend_seq_num");
			ProtocolFriend.shootMessage = send.f_DebugGetData<string>("message");

			// Always reports a result of 0.
			f_Debug_AddData<int>("result", 0);

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}

	public class SendFriendSpecialCode : Protocol.BaseSendData
	{
		/// <summary>
		/// Carries no fields beyond the message type.
		/// </summary>
		public SendFriendSpecialCode() : base(MsgType_SpecialCode)
		{
			mockServer = FRIEND_MOCK;
		}
	}
	public class RecvFriendSpecialCode : Protocol.BaseRecvData
	{
		public RecvFriendSpecialCode() : base(MsgType_SpecialCode){}

		/// <summary>
		/// A missing key reads as null, not as an empty string.
		/// </summary>
		public string special_code { get { return f_GetValue<string>("special_code", null); } }
		public long expire_time { get { return f_GetValue<long>("expire_time", 0); } }

		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData<int>("result", 0);
			// A fixed code that expires two hours (7200 seconds) after the server time.
			f_Debug_AddData<string>("special_code", "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
			f_Debug_AddData<long>("expire_time", PlayerData.f_ServerUnixTime() + 2 * 60 * 60);

			base.f_SetDebugData(_send);	// デバッグデータはここで設定させる
		}
	}
}
