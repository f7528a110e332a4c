// The game server's stand-in: the answer's wire format (TEAM.md contract 2), written with the MessagePack package.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using MessagePack;
using Talrora.Net;

namespace GameServer
{
	/// <summary>
	/// One answer: <c>[result_code, new_session_id, player_id, block...]</c>; each block is
	/// <c>[class_code, fields in the order that roc class's Parse reads]</c>.
	/// </summary>
	public static class WireFormat
	{
		/// <summary>A block: the class code, then the fields.</summary>
		public static object[] Block(ServerClassCode code, params object[] fields)
		{
			var block = new object[fields.Length + 1];
			block[0] = (int)code;
			Array.Copy(fields, 0, block, 1, fields.Length);
			return block;
		}

		/// <summary>A nested list (one array per element), kept as one field of a block.</summary>
		public static List<object> List<T>(IEnumerable<T> items, Func<T, object[]> row)
		{
			var list = new List<object>();
			foreach (var item in items)
			{
				list.Add(row(item));
			}
			return list;
		}

		public static byte[] Answer(ServerResultCode result, string sessionId, uint playerId, IEnumerable<object[]> blocks)
		{
			var all = new List<object> { (int)result, sessionId ?? "0", playerId };
			if (blocks != null)
			{
				all.AddRange(blocks);
			}
			return Pack(all.ToArray());
		}

		public static byte[] Pack(object value)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			Write(ref writer, value);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		private static void Write(ref MessagePackWriter writer, object value)
		{
			switch (value)
			{
			case null: writer.WriteNil(); break;
			case bool b: writer.Write(b); break;
			case byte u8: writer.Write(u8); break;
			case sbyte i8: writer.Write(i8); break;
			case short i16: writer.Write(i16); break;
			case ushort u16: writer.Write(u16); break;
			case int i32: writer.Write(i32); break;
			case uint u32: writer.Write(u32); break;
			case long i64: writer.Write(i64); break;
			case ulong u64: writer.Write(u64); break;
			case float f: writer.Write(f); break;
			case double d: writer.Write(d); break;
			case string s: writer.Write(s); break;
			case byte[] bytes: writer.Write(bytes); break;
			case Enum e: writer.Write(Convert.ToInt64(e)); break;
			case IList list:
				writer.WriteArrayHeader(list.Count);
				foreach (var item in list)
				{
					Write(ref writer, item);
				}
				break;
			default: throw new ArgumentException("cannot pack " + value.GetType());
			}
		}
	}
}
