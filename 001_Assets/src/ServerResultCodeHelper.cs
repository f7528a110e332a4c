namespace Talrora.Net
{
	/// <summary>
	/// Conversions of ServerResultCode: hex value, handling type, texts.
	/// </summary>
	public static class ServerResultCodeHelper
	{
		/// <summary>The code's bits.</summary>
		public static uint ToHexCode(this ServerResultCode code)
		{
			return (uint)code;
		}

		/// <summary>The code of an answer's raw result value.</summary>
		public static ServerResultCode ToResult(this int code)
		{
			return (ServerResultCode)code;
		}

		/// <summary>How ReqApiBase handles a failure code.</summary>
		public static ServerDefine ToType(ServerResultCode code)
		{
			switch (code)
			{
			case ServerResultCode.E_PLAYER_INVALID_ID:
				// 再起動(ストアへ)
				return ServerDefine.PLAYER_INVALID_ID;
			case ServerResultCode.E_SECRET_KEY_MISMATCH:
				// Bootからやり直し
				return ServerDefine.UNLOCK_TYPE_PRETTY_2;
			case ServerResultCode.E_OBJECT_STATUS_MISMATCH:
				// タイトルへ
				return ServerDefine.UNLOCK_TYPE_PRETTY_3;
			case ServerResultCode.E_NOT_PLAYER:
			case ServerResultCode.E_USE_PRESENT:
			case ServerResultCode.E_PRESENT_TIMEOVER:
			case ServerResultCode.E_UNUSABLE_PRESENT:
			case ServerResultCode.E_FRIEND_ALREADY_APPLIED:
			case ServerResultCode.E_FRIEND_ALREADY_CANCELED:
			case ServerResultCode.E_RECEIPT_ALREADY_USED:
				// 呼び出し元で処理する
				return ServerDefine.UNLOCK_TYPE_PRETTY_5;
			default:
				// エラー表示のみ
				return ServerDefine.OBJECT_STATUS_SET;
			}
		}

		/// <summary>Name and hex value, for the log.</summary>
		public static string ToDebugString(ServerResultCode code)
		{
			return code.ToString() + "(0x" + code.ToHexCode().ToString("X2") + ")";
		}

		/// <summary>The text of the error dialog.</summary>
		public static string ToErrorString(ServerResultCode code)
		{
			return Localization.instance.Get("CONNECTION_ERROR_000") + "\n(" + code.ToHexCode().ToString("X2") + ")";
		}
	}
}
