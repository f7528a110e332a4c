// Wire format of every API answer (TEAM.md contract 2; stubs/GameServer writes the same):
//   request: POST <api server>/game/api/<ApiName>.php, form body "a=1&b=2...&secret_key=<md5 hex>"
//            (ReqApiBase.ToPostDataWithHash).
//   answer body: ONE msgpack array
//     [ result_code (int: a ServerResultCode value; failures carry the FAILURE bit 0x80),
//       new_session_id (str: the session id for the next secret_key; "" or "0" = keep the last one),
//       player_id (uint),
//       block, block, ... ]
//   block: [ class_code (int: a ServerClassCode value), then the fields in the order that the roc_* class's
//            Parse(object[] obj) reads them ]; Parse gets the whole block (obj[0] = class_code).
//            A nested list is an array of arrays; strings are msgpack str (BoxingPacker hands them over as byte[]).
//   Result: the blocks by class code (a later block of a code replaces an earlier one); ResultFull: every block in order.
//   Each block is cached in TalroraNetCache (by class code), the head in TalroraNetCache.ResultBase.
//   An answer that is not such an array reads as result_code FAILURE.
using System;
using System.Collections.Generic;
using System.Text;
using MeldavelMC.Unity;
using MsgPack;
using Talrora.Net.Cache;

namespace Talrora.Net
{
	/// <summary>
	/// A server answer, parsed into its roc_* blocks.
	/// </summary>
	public class TalroraNetResponse
	{
		public TalroraNetCommand Command { get; private set; }
		public TalroraNetResultBase ResultBase { get; private set; }
		public Dictionary<ServerClassCode, IMsgPack> Result { get; private set; }
		public List<KeyValuePair<ServerClassCode, IMsgPack>> ResultFull { get; private set; }

		public ServerResultCode ResultCode
		{
			get { return this.ResultBase.ResultCode.ToResult(); }
		}

		public TalroraNetResponse(TalroraNetCommand command, byte[] data)
		{
			this.Command = command;
			this.Result = new Dictionary<ServerClassCode, IMsgPack>();
			this.ResultFull = new List<KeyValuePair<ServerClassCode, IMsgPack>>();

			object[] answer = null;
			try
			{
				answer = new BoxingPacker().Unpack(data) as object[];
			}
			catch (Exception e)
			{
				MCDebug.LogError("TalroraNetResponse " + command + ": " + e.Message);
			}

			if (answer == null || answer.Length < 3)
			{
				this.ResultBase = new TalroraNetResultBase((int)ServerResultCode.FAILURE, string.Empty, 0);
			}
			else
			{
				this.ResultBase = new TalroraNetResultBase(Convert.ToInt32(answer[0]), ToText(answer[1]), Convert.ToUInt32(answer[2]));
				for (int i = 3; i < answer.Length; i++)
				{
					this.AddBlock(answer[i] as object[]);
				}
			}

			TalroraNetCache.SharedInstance.Store(this);
		}

		private void AddBlock(object[] block)
		{
			if (block == null || block.Length == 0)
			{
				return;
			}
			ServerClassCode code = (ServerClassCode)Convert.ToInt32(block[0]);
			IMsgPack item = code.CreateInstance();
			if (item == null)
			{
				return;
			}
			try
			{
				item.Parse(block);
			}
			catch (Exception e)
			{
				MCDebug.LogError("TalroraNetResponse " + this.Command + " " + code + ": " + e.Message);
				return;
			}
			this.Result[code] = item;
			this.ResultFull.Add(new KeyValuePair<ServerClassCode, IMsgPack>(code, item));
		}

		private static string ToText(object value)
		{
			byte[] bytes = value as byte[];
			if (bytes != null)
			{
				return Encoding.UTF8.GetString(bytes);
			}
			return (value == null) ? string.Empty : value.ToString();
		}
	}
}
