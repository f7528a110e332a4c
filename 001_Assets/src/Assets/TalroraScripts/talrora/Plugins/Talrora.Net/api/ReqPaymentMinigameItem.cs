/*
 * Models the "payment_minigame_item" request, which carries a template id, a use count and an add
 * count after the ReqApiBase data. Validation, array packing, form encoding and unpacking each run
 * the base step first and then handle these three fields. Every method uses the same order:
 * template id, use_count, add_count.
 */
namespace Talrora.Net
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ReqPaymentMinigameItem : ReqApiBase
    {
        public ReqPaymentMinigameItem()
        {
        }

        public override string ApiName
        {
            get
            {
                return "payment_minigame_item";
            }
        }

        /// <summary>
        /// add_count is declared ahead of the other fields but is serialized last. Wire order comes
        /// from Pack, ToPostData and Unpack, not from declaration order.
        /// </summary>
        public uint add_count { get; set; }

        public override bool IsSync
        {
            get
            {
                // This request reports false for IsSync.
                return false;
            }
        }

        public uint item_template_id { get; set; }

        public uint use_count { get; set; }

        /// <summary>
        /// Every field is checked against 0 to uint.MaxValue, the full uint range, after the base
        /// check passes. Any failure returns false at once.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_uint(this.item_template_id, true, 0, uint.MaxValue))
            {
                return false;
            }
            if (!base.IsValid_uint(this.use_count, true, 0, uint.MaxValue))
            {
                return false;
            }
            if (!base.IsValid_uint(this.add_count, true, 0, uint.MaxValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The array order here must match Unpack. Swapping use_count and add_count in only one of
        /// the two methods would silently exchange their values after a round trip.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.item_template_id);
            list.Add(this.use_count);
            list.Add(this.add_count);
            return list.ToArray();
        }

        /// <summary>
        /// The separator is added only if the base contributed text. With use_count 2 and add_count
        /// 1 the tail reads "&amp;use_count=2&amp;add_count=1".
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("item_template_id=" + this.item_template_id);
            builder.Append("&use_count=" + this.use_count);
            builder.Append("&add_count=" + this.add_count);
            return builder.ToString();
        }

        /// <summary>
        /// Reads three consecutive slots starting at __count and leaves __count advanced by 3 for
        /// any caller that continues reading. A non-numeric string in a slot makes Convert throw
        /// FormatException.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            int index = __count++;
            this.item_template_id = Convert.ToUInt32(obj[index]);
            int index2 = __count++;
            this.use_count = Convert.ToUInt32(obj[index2]);
            int index3 = __count++;
            this.add_count = Convert.ToUInt32(obj[index3]);
        }
    }
}
