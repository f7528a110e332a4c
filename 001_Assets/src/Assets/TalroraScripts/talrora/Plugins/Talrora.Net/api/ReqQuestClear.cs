/*
 * Models the "quest_clear" request: a quest id and a time sent after the ReqApiBase data. Each
 * method runs the base step first and then handles quest_id, then time.
 */
namespace Talrora.Net
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ReqQuestClear : ReqApiBase
    {
        public ReqQuestClear()
        {
        }

        public override string ApiName
        {
            get
            {
                return "quest_clear";
            }
        }

        public override bool IsSync
        {
            // This request reports false for IsSync.
            get
            {
                return false;
            }
        }

        public uint quest_id { get; set; }

        public uint time { get; set; }

        /// <summary>
        /// Both fields are checked over the full uint range after the base check succeeds.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_uint(this.quest_id, true, 0, uint.MaxValue))
            {
                return false;
            }
            if (!base.IsValid_uint(this.time, true, 0, uint.MaxValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two values follow the base items: quest_id, then time.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.quest_id);
            list.Add(this.time);
            return list.ToArray();
        }

        /// <summary>
        /// Quest id 42 gives "quest_id=42&amp;time=" followed by the time, prefixed by "&amp;" only
        /// when the base string is non-empty.
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("quest_id=" + this.quest_id);
            builder.Append("&time=" + this.time);
            return builder.ToString();
        }

        /// <summary>
        /// Reads two slots in packing order and moves __count forward by 2.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            int index = __count++;
            this.quest_id = Convert.ToUInt32(obj[index]);
            int index2 = __count++;
            this.time = Convert.ToUInt32(obj[index2]);
        }
    }
}
