/*
 * Models the "payment_sizeup_town" request, which carries only a size flag and a time after the
 * ReqApiBase data. Like the other request classes, each method runs the base step first and then
 * handles its own fields in one order: size_flag, then time.
 */
namespace Talrora.Net
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ReqPaymentSizeupTown : ReqApiBase
    {
        public ReqPaymentSizeupTown()
        {
        }

        public override string ApiName
        {
            get
            {
                return "payment_sizeup_town";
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

        public uint size_flag { get; set; }

        public uint time { get; set; }

        /// <summary>
        /// Unlike exchange_flag in ReqPaymentSeed, size_flag is checked across the full uint range
        /// here, not narrowed to 0 or 1.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_uint(this.size_flag, true, 0, uint.MaxValue))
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
        /// The array holds two values after the base items: size_flag, then time.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.size_flag);
            list.Add(this.time);
            return list.ToArray();
        }

        /// <summary>
        /// With a non-empty base string and size_flag 2, the result ends in
        /// "&amp;size_flag=2&amp;time=" followed by the time value.
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("size_flag=" + this.size_flag);
            builder.Append("&time=" + this.time);
            return builder.ToString();
        }

        /// <summary>
        /// Reads two slots and advances __count by 2. Both slots go through Convert.ToUInt32, which
        /// throws on negative input.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            int index = __count++;
            this.size_flag = Convert.ToUInt32(obj[index]);
            int index2 = __count++;
            this.time = Convert.ToUInt32(obj[index2]);
        }
    }
}
