/*
 * Models the "receive_proceeds" request, which carries a template id, a signed grid index and a
 * time after the ReqApiBase data. Besides validation and serialization, it overrides
 * ConnectPreprocess to update totals in GameDataManager.TotalInfo. It adds one to the proceeds
 * count, then adds the get_money value from the shop template that matches item_template_id. Pack,
 * ToPostData and Unpack use the order template id, index, time.
 */
namespace Talrora.Net
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ReqReceiveProceeds : ReqApiBase
    {
        public ReqReceiveProceeds()
        {
        }

        public override string ApiName
        {
            get
            {
                return "receive_proceeds";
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

        public int item_index_x_y { get; set; }

        public uint item_template_id { get; set; }

        public uint time { get; set; }

        /// <summary>
        /// Each field is checked over its full type range. The base check runs first, and
        /// validation stops at the first failure.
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
            if (!base.IsValid_int(this.item_index_x_y, true, -2147483648, 0x7fffffff))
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
        /// If TotalInfo is null, nothing is recorded. Otherwise the count always grows by 1, but
        /// money is added only when both the shop template table and the entry for this template id
        /// exist. A missing entry therefore still counts the receipt with no money.
        /// </summary>
        protected override void ConnectPreprocess()
        {
            if (GameDataManager.TotalInfo != null)
            {
                GameDataManager.TotalInfo.AddReceiveProceedsCount(1);
                tm_shop_info info = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_shop_info>();
                if (info != null)
                {
                    // The uint id is cast to int before lookup. In the default unchecked context,
                    // an id of 4294967295 becomes -1.
                    tm_shop_info_list list = info.Get((int) this.item_template_id);
                    if (list != null)
                    {
                        GameDataManager.TotalInfo.AddReceiveProceedsMoney(list.get_money);
                    }
                }
            }
        }

        /// <summary>
        /// Base items come first, followed by template id, index and time. Unpack reads them in
        /// that order.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.item_template_id);
            list.Add(this.item_index_x_y);
            list.Add(this.time);
            return list.ToArray();
        }

        /// <summary>
        /// The "&amp;" separator is added only when the base string is non-empty. Template id 9
        /// produces "item_template_id=9".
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
            builder.Append("&item_index_x_y=" + this.item_index_x_y);
            builder.Append("&time=" + this.time);
            return builder.ToString();
        }

        /// <summary>
        /// Reads three slots in packing order and moves __count forward by 3.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            int index = __count++;
            this.item_template_id = Convert.ToUInt32(obj[index]);
            int index2 = __count++;
            this.item_index_x_y = Convert.ToInt32(obj[index2]);
            int index3 = __count++;
            this.time = Convert.ToUInt32(obj[index3]);
        }
    }
}
