namespace Talrora.Net
{
	/// <summary>
	/// The head of a server answer: result code, the session id for the next secret_key, the player.
	/// </summary>
	public class TalroraNetResultBase
	{
		public int ResultCode { get; private set; }
		public string NewSessionID { get; private set; }
		public uint PlayerID { get; private set; }

		public TalroraNetResultBase(int resultCode, string newSessionID, uint playerID)
		{
			this.ResultCode = resultCode;
			this.NewSessionID = newSessionID;
			this.PlayerID = playerID;
		}
	}
}
