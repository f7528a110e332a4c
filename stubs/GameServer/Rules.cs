// The game server's stand-in: the game's rules it checks (prices in coins or tickets, experience and levels).
using System;

namespace GameServer
{
	public static class Rules
	{
		/// <summary>Takes coins (price) and tickets (payment) if the player has both; false (nothing taken) otherwise.</summary>
		public static bool Spend(PlayerState p, long coins, long tickets)
		{
			if (coins < 0 || tickets < 0 || p.money < coins || p.ticket < tickets)
			{
				return false;
			}
			p.money -= (uint)coins;
			p.ticket -= (uint)tickets;
			return true;
		}

		/// <summary>Pays <paramref name="cost"/> in tickets (a Payment* command) or coins.</summary>
		public static bool Charge(PlayerState p, long cost, bool withTickets)
		{
			return withTickets ? Spend(p, 0, cost) : Spend(p, cost, 0);
		}

		/// <summary>Pays a master row's price (coins) or, for a Payment* command, its payment (tickets).</summary>
		public static bool Pay(PlayerState p, System.Text.Json.JsonElement? row, bool withTickets)
		{
			return Charge(p, Master.Field(row, withTickets ? "payment" : "price"), withTickets);
		}

		/// <summary>Pays a catalogue object's price, as the client takes it: CoinPrice coins and PayPrice tickets.</summary>
		public static bool Buy(PlayerState p, System.Text.Json.JsonElement? objectInfo)
		{
			return Spend(p, Master.Field(objectInfo, "CoinPrice"), Master.Field(objectInfo, "PayPrice"));
		}

		/// <summary>The tickets that end a timer early: the full price times the share of time left, rounded up (MapObject.GetEndTimeTicket).</summary>
		public static int RushTickets(long fullPrice, long start, long end, long now)
		{
			float rate = end > start ? Math.Clamp((float)(now - start) / (end - start), 0f, 1f) : 1f;
			return (int)(fullPrice * (1.0f - rate) + 0.999999f);
		}

		public static void Gain(PlayerState p, long money, long tickets, long ticketPieces, long exp)
		{
			p.money = (uint)Math.Max(0, p.money + money);
			p.ticket = (uint)Math.Max(0, p.ticket + tickets);
			p.ticket_piece = (uint)Math.Max(0, p.ticket_piece + ticketPieces);
			p.experience = (uint)Math.Max(0, p.experience + exp);
		}
	}

	/// <summary>Town levels: tm_town_levelup_info (level, exp); past the last level, the last level's exp (tm_town_levelup_info.GetExp).</summary>
	public static class Levels
	{
		public static uint Exp(Master m, short level)
		{
			long exp = 0, lastLevel = 0;
			foreach (var row in m.Table("tm_town_levelup_info"))
			{
				long l = Master.Field(row, "level");
				if (l == level)
				{
					return (uint)Master.Field(row, "exp");
				}
				if (l < level && l > lastLevel)
				{
					lastLevel = l;
					exp = Master.Field(row, "exp");
				}
			}
			return (uint)exp;
		}

		/// <summary>One level up, if the experience reaches the next level's and there is one (false otherwise).</summary>
		public static bool LevelUp(PlayerState p, Master m)
		{
			uint next = Exp(m, (short)(p.town_level + 1));
			if (next <= Exp(m, p.town_level) || p.experience < next)
			{
				return false;
			}
			p.town_level++;
			return true;
		}
	}
}
