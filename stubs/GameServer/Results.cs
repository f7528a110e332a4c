// The game server's stand-in: which ServerResultCode answers each kind of refusal.
using Talrora.Net;

namespace GameServer
{
	public static class Results
	{
		public const ServerResultCode NoPlayer = ServerResultCode.E_PLAYER_INVALID_ID;
		public const ServerResultCode WrongSecretKey = ServerResultCode.E_SECRET_KEY_MISMATCH;
		public const ServerResultCode BadParameter = ServerResultCode.E_INVALID_PARAMETER;
		public const ServerResultCode AlreadyDone = ServerResultCode.E_INVALID_PARAMETER;
		public const ServerResultCode FriendListFull = ServerResultCode.E_INVALID_PARAMETER;
		public const ServerResultCode FriendAlreadyApplied = ServerResultCode.E_FRIEND_ALREADY_APPLIED;
		public const ServerResultCode FriendAlreadyCanceled = ServerResultCode.E_FRIEND_ALREADY_CANCELED;
		public const ServerResultCode NotEnoughMoney = ServerResultCode.E_NOT_ENOUGH_MONEY;
		public const ServerResultCode NotEnoughTickets = ServerResultCode.E_NOT_ENOUGH_MONEY;
		public const ServerResultCode Occupied = ServerResultCode.E_OBJECT_STATUS_MISMATCH;
		public const ServerResultCode NoObject = ServerResultCode.E_OBJECT_STATUS_MISMATCH;
		public const ServerResultCode NoPresent = ServerResultCode.UnOwn;
		public const ServerResultCode ReceiptRefused = ServerResultCode.E_RECEIPT_INVALID;
		/// <summary>Too few tickets or coins.</summary>
		public static ServerResultCode TooFew(bool tickets)
		{
			return tickets ? NotEnoughTickets : NotEnoughMoney;
		}

		public const ServerResultCode Maintenance = ServerResultCode.SERVER_MAINTENANCE_ERR;
	}
}
