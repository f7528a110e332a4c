// The game server's stand-in: one API call (its form, its player) and its reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using Talrora.Net;

namespace GameServer
{
	/// <summary>The parameters of one POST and the player it comes from (null before login).</summary>
	public class Call
	{
		public string ApiName;
		public Dictionary<string, string> Form;
		public PlayerState Player;
		public GameState State;
		public Master Master;
		public Server Server;

		public string Str(string name)
		{
			return Form.TryGetValue(name, out var value) ? value : "";
		}

		public long Long(string name)
		{
			long.TryParse(Str(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value);
			return value;
		}

		public int Int(string name)
		{
			return (int)Long(name);
		}

		public uint UInt(string name)
		{
			return (uint)Long(name);
		}

		/// <summary>Server time in unix seconds.</summary>
		public static int Now
		{
			get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		/// <summary>The posted time (the client's clock, set to the server's), else the server's now.</summary>
		public int Time
		{
			get { return Int("time") > 0 ? Int("time") : Now; }
		}

		public Reply Ok(params object[][] blocks)
		{
			return new Reply(ServerResultCode.E_OK, blocks);
		}

		public Reply Fail(ServerResultCode code)
		{
			return new Reply(code, new object[0][]);
		}
	}

	/// <summary>A result code and the blocks that follow it; <see cref="Player"/> overrides the caller (login, create).</summary>
	public class Reply
	{
		public ServerResultCode Result;
		public List<object[]> Blocks;
		public PlayerState Player;

		public Reply(ServerResultCode result, IEnumerable<object[]> blocks)
		{
			Result = result;
			Blocks = new List<object[]>(blocks);
		}

		public Reply With(params object[][] blocks)
		{
			Blocks.AddRange(blocks);
			return this;
		}
	}
}
