// Stand-in for the MeldavelMC Game Center wrapper: no Game Center account on this device, so nobody is ever signed in.
namespace MeldavelMC.Unity
{
	public static class GameCenter
	{
		/// <summary>True while a sign-in is under way; Authenticate answers "not authenticated" at once.</summary>
		public static bool IsAuthenticating { get; private set; }

		public static bool IsLogin
		{
			get { return false; }
		}

		/// <summary>The signed-in player's id: empty, as nobody is signed in.</summary>
		public static string GameCenterId
		{
			get { return string.Empty; }
		}

		public static void Authenticate()
		{
			IsAuthenticating = false;
		}

		/// <summary>Not signed in: there are no friends to load.</summary>
		public static void RequestFriendInfo()
		{
		}

		public static bool IsRequestFriendInfo()
		{
			return false;
		}

		public static string[] GetFriendPlayerIds()
		{
			return new string[0];
		}

		public static string GetFriendPlayerNameById(string playerId)
		{
			return string.Empty;
		}

		/// <summary>Not signed in: no friend request can be sent.</summary>
		public static void RequestFriend(string recipients, string message)
		{
		}

		public static bool IsRequestFriend()
		{
			return false;
		}
	}
}
