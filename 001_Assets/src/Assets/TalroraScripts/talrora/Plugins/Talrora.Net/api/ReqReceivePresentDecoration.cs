/*
 * Models the "receive_present_decoration" request, which carries five values after the ReqApiBase
 * data: a signed item index, a template id, a decoration id, an old decoration id and a time. It
 * reports true for IsSync. Validation, packing, form encoding and unpacking all use the order
 * item_index, template id, decoration_id, old_decoration_id, time. Pack and Unpack must agree on
 * that order, because the two decoration ids share a type and swapping them would not raise any
 * error.
 */
namespace Talrora.Net
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ReqReceivePresentDecoration : ReqApiBase
    {
        public ReqReceivePresentDecoration()
        {
        }

        public override string ApiName
        {
            get
            {
                return "receive_present_decoration";
            }
        }

        /// <summary>
        /// This property is declared first but is serialized third. The wire order is set by the
        /// methods below.
        /// </summary>
        public uint decoration_id { get; set; }

        public int item_index { get; set; }

        public override bool IsSync
        {
            get
            {
                // This request reports true for IsSync.
                return true;
            }
        }

        public uint item_template_id { get; set; }

        public uint old_decoration_id { get; set; }

        public uint time { get; set; }

        /// <summary>
        /// The base check runs first, then the five fields in order, and the first failure returns
        /// false. Each field is checked over its full type range.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_int(this.item_index, true, -2147483648, 0x7fffffff))
            {
                return false;
            }
            if (!base.IsValid_uint(this.item_template_id, true, 0, uint.MaxValue))
            {
                return false;
            }
            if (!base.IsValid_uint(this.decoration_id, true, 0, uint.MaxValue))
            {
                return false;
            }
            if (!base.IsValid_uint(this.old_decoration_id, true, 0, uint.MaxValue))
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
        /// Five values follow the base items. With a base array of n items, decoration_id lands at
        /// index n+2 and old_decoration_id at index n+3.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.item_index);
            list.Add(this.item_template_id);
            list.Add(this.decoration_id);
            list.Add(this.old_decoration_id);
            list.Add(this.time);
            return list.ToArray();
        }

        /// <summary>
        /// With a non-empty base and decoration ids 8 and 5, the middle of the string reads
        /// "&amp;decoration_id=8&amp;old_decoration_id=5".
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("item_index=" + this.item_index);
            builder.Append("&item_template_id=" + this.item_template_id);
            builder.Append("&decoration_id=" + this.decoration_id);
            builder.Append("&old_decoration_id=" + this.old_decoration_id);
            builder.Append("&time=" + this.time);
            return builder.ToString();
        }

        /// <summary>
        /// Reads five slots in packing order and advances __count by 5. item_index is converted to
        /// int and the other four fields to uint.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            int index = __count++;
            this.item_index = Convert.ToInt32(obj[index]);
            int index2 = __count++;
            this.item_template_id = Convert.ToUInt32(obj[index2]);
            int index3 = __count++;
            this.decoration_id = Convert.ToUInt32(obj[index3]);
            int index4 = __count++;
            this.old_decoration_id = Convert.ToUInt32(obj[index4]);
            int index5 = __count++;
            this.time = Convert.ToUInt32(obj[index5]);
        }
    }
}
