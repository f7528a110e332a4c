// Stand-in for MsgPack-cli's MsgPack.BoxingPacker: packs and unpacks boxed values with the MessagePack package's writer and reader.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using MessagePack;

namespace MsgPack
{
	/// <summary>
	/// Packs boxed values (null, bool, numbers, strings, byte[], lists, dictionaries) to msgpack and back.
	/// Unpacked strings come back as byte[] (UTF-8), arrays as object[], maps as Dictionary&lt;object, object&gt;,
	/// integers as the type of their encoding (byte, sbyte, short, ushort, int, uint, long, ulong).
	/// </summary>
	public class BoxingPacker
	{
		public byte[] Pack(object o)
		{
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, o);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public object Unpack(byte[] buf)
		{
			MessagePackReader reader = new MessagePackReader(new ReadOnlyMemory<byte>(buf));
			return Read(ref reader);
		}

		static void Write(ref MessagePackWriter writer, object o)
		{
			switch (o)
			{
			case null:
				writer.WriteNil();
				break;
			case bool b:
				writer.Write(b);
				break;
			case byte v:
				writer.Write(v);
				break;
			case sbyte v:
				writer.Write(v);
				break;
			case short v:
				writer.Write(v);
				break;
			case ushort v:
				writer.Write(v);
				break;
			case int v:
				writer.Write(v);
				break;
			case uint v:
				writer.Write(v);
				break;
			case long v:
				writer.Write(v);
				break;
			case ulong v:
				writer.Write(v);
				break;
			case char v:
				writer.Write((ushort)v);
				break;
			case float v:
				writer.Write(v);
				break;
			case double v:
				writer.Write(v);
				break;
			case Enum e:
				writer.Write(Convert.ToInt64(e));
				break;
			case string s:
				writer.Write(s);
				break;
			case byte[] bytes:
				writer.Write(bytes);
				break;
			case IDictionary map:
				writer.WriteMapHeader(map.Count);
				foreach (DictionaryEntry entry in map)
				{
					Write(ref writer, entry.Key);
					Write(ref writer, entry.Value);
				}
				break;
			case ICollection list:
				writer.WriteArrayHeader(list.Count);
				foreach (object item in list)
				{
					Write(ref writer, item);
				}
				break;
			default:
				throw new ArgumentException("BoxingPacker cannot pack " + o.GetType().FullName);
			}
		}

		static object Read(ref MessagePackReader reader)
		{
			byte code = reader.NextCode;
			switch (reader.NextMessagePackType)
			{
			case MessagePackType.Nil:
				reader.ReadNil();
				return null;
			case MessagePackType.Boolean:
				return reader.ReadBoolean();
			case MessagePackType.Integer:
				return ReadInteger(ref reader, code);
			case MessagePackType.Float:
				if (code == MessagePackCode.Float32)
				{
					return reader.ReadSingle();
				}
				return reader.ReadDouble();
			case MessagePackType.String:
				return StringBytes(reader.ReadStringSequence());
			case MessagePackType.Binary:
				return reader.ReadBytes()?.ToArray() ?? Array.Empty<byte>();
			case MessagePackType.Array:
				{
					int count = reader.ReadArrayHeader();
					object[] array = new object[count];
					for (int i = 0; i < count; i++)
					{
						array[i] = Read(ref reader);
					}
					return array;
				}
			case MessagePackType.Map:
				{
					int count = reader.ReadMapHeader();
					Dictionary<object, object> map = new Dictionary<object, object>(count);
					for (int i = 0; i < count; i++)
					{
						object key = Read(ref reader);
						map[key] = Read(ref reader);
					}
					return map;
				}
			case MessagePackType.Extension:
				return reader.ReadExtensionFormat().Data.ToArray();
			default:
				throw new FormatException("BoxingPacker cannot unpack code 0x" + code.ToString("x2"));
			}
		}

		static object StringBytes(ReadOnlySequence<byte>? sequence)
		{
			return sequence.HasValue ? sequence.Value.ToArray() : Array.Empty<byte>();
		}

		static object ReadInteger(ref MessagePackReader reader, byte code)
		{
			if (code <= MessagePackCode.MaxFixInt || code == MessagePackCode.UInt8)
			{
				return reader.ReadByte();
			}
			if (code >= MessagePackCode.MinNegativeFixInt || code == MessagePackCode.Int8)
			{
				return reader.ReadSByte();
			}
			switch (code)
			{
			case MessagePackCode.UInt16:
				return reader.ReadUInt16();
			case MessagePackCode.UInt32:
				return reader.ReadUInt32();
			case MessagePackCode.UInt64:
				return reader.ReadUInt64();
			case MessagePackCode.Int16:
				return reader.ReadInt16();
			case MessagePackCode.Int32:
				return reader.ReadInt32();
			default:
				return reader.ReadInt64();
			}
		}
	}
}
