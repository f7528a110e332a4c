/*
 * Starts an iOS payment via ios_payment_start for one signed item_template_id. The id is checked,
 * posted as item_template_id=N and packed after the base fields.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 課金開始
    /// </summary>
    public class ReqIosPaymentStart : ReqApiBase
    {
        public ReqIosPaymentStart() : base() { }

        public override string ApiName { get { return "ios_payment_start"; } }
        public override bool IsSync { get { return true; } }

        /// <summary>
        /// Declared as int here, while ReqHarvestFlower declares its item_template_id as uint.
        /// </summary>
        public int item_template_id { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // The bounds int.MinValue to int.MaxValue cover every int; they are passed to
            // IsValid_int with the flag true.
            if(IsValid_int(item_template_id, true, int.MinValue, int.MaxValue) == false) return false;

            return true;
        }

        /// <summary>
        /// POSTデータ文字列化
        /// </summary>
        /// <returns>POSTデータ文字列</returns>
        public override string ToPostData()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(base.ToPostData());
            if(0 < sb.Length) sb.Append("&");
            // With an empty base string and id 42, the result is just "item_template_id=42".
            sb.Append("item_template_id=" + this.item_template_id);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            System.Collections.Generic.List<object> array = new System.Collections.Generic.List<object>();
            array.AddRange(base.Pack());
            array.Add(this.item_template_id);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Convert.ToInt32 reads the packed slot back; a boxed value outside int range throws
            // OverflowException.
            this.item_template_id = System.Convert.ToInt32(obj[__count++]);
        }
    }
}
