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

		public static void Gain(PlayerState p, long money, long tickets, long ticketPieces, long exp)
		{
			p.money = (uint)Math.Max(0, p.money + money);
			p.ticket = (uint)Math.Max(0, p.ticket + tickets);
			p.ticket_piece = (uint)Math.Max(0, p.ticket_piece + ticketPieces);
			p.experience = (uint)Math.Max(0, p.experience + exp);
		}
	}

	/// <summary>Town levels: tm_town_levelup_info (level, exp), else 50·L·(L-1) experience for level L.</summary>
	public static class Levels
	{
		public static uint Exp(Master m, short level)
		{
			if (level <= 1)
			{
				return 0;
			}
			var row = m.Row("tm_town_levelup_info", "level", level);
			return row != null ? (uint)Master.Field(row, "exp") : (uint)(50 * level * (level - 1));
		}

		/// <summary>One level up: the level rises and the experience reaches at least the new level's base.</summary>
		public static void LevelUp(PlayerState p, Master m)
		{
			p.town_level++;
			p.experience = Math.Max(p.experience, Exp(m, p.town_level));
		}
	}
}
