namespace Talrora.Net
{
	/// <summary>
	/// The server's answer code (element 0 of every answer). Failure codes carry the FAILURE bit (0x80),
	/// so that ReqApiBase's check (FAILURE == (FAILURE &amp; code)) finds them. Linked into the server stand-in.
	/// </summary>
	public enum ServerResultCode
	{
		E_OK = 0x00,
		FAILURE = 0x80,
		E_INVALID_PARAMETER = 0x81,
		E_SECRET_KEY_MISMATCH = 0x82,
		E_PLAYER_INVALID_ID = 0x83,
		E_NOT_PLAYER = 0x84,
		E_ASSOCIATE_DATAMISMATCH = 0x85,
		SERVER_MAINTENANCE_ERR = 0x86,
		ERROR_TWFB_OTHER_REGISTER = 0x87,
		ERROR_TWFB_NOT_REGISTER = 0x88,
		E_USE_PRESENT = 0x89,
		E_PRESENT_TIMEOVER = 0x8A,
		E_UNUSABLE_PRESENT = 0x8B,
		UnOwn = 0x8C,
		NoDataInTable = 0x8D,
		UserNotFound = 0x8E,
		E_NOT_ENOUGH_MONEY = 0x8F,
		E_OBJECT_STATUS_MISMATCH = 0x90,
		E_RECEIPT_INVALID = 0x91,
		E_FRIEND_ALREADY_APPLIED = 0xA5,
		E_FRIEND_ALREADY_CANCELED = 0xA9,
		E_RECEIPT_ALREADY_USED = 0xCC,
	}
}
