/*
 * Updates a receipt's state via ios_update_receipt, sending talrora_receipt_id and an integer
 * state. The id is URL-escaped and the state is written as a plain number. Both are packed and
 * unpacked in that order after the base fields.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// receiptの更新
    /// </summary>
    /// <description>
    /// receiptのstateを更新する
    /// </description>
    public class ReqIosUpdateReceipt : ReqApiBase
    {
        public ReqIosUpdateReceipt() : base() { }

        public override string ApiName { get { return "ios_update_receipt"; } }
        public override bool IsSync { get { return true; } }
        /// <summary>
        /// KKTのreceiptID
        /// </summary>
        public string talrora_receipt_id { get; set; }
        /// <summary>
        /// receiptのstate
        /// </summary>
        public int state { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // The receipt id is checked first, then state against the full int range; the first
            // failure returns false.
            if(IsValid_string(talrora_receipt_id, true) == false) return false;
            if(IsValid_int(state, true, int.MinValue, int.MaxValue) == false) return false;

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
            // Only the id is passed through EscapeURL; state is numeric and written as-is, for
            // example "&state=3".
            sb.Append("talrora_receipt_id=" + EscapeURL(this.talrora_receipt_id));
            sb.Append("&");
            sb.Append("state=" + this.state);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            System.Collections.Generic.List<object> array = new System.Collections.Generic.List<object>();
            array.AddRange(base.Pack());
            array.Add(this.talrora_receipt_id);
            array.Add(this.state);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // A slot that is not a byte array leaves the id empty but is still skipped, so state
            // is read from the next slot.
            if (obj[__count] is byte[]) this.talrora_receipt_id = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.talrora_receipt_id = string.Empty; __count++; }
            // Convert.ToInt32 turns the boxed slot into state; a null slot gives 0.
            this.state = System.Convert.ToInt32(obj[__count++]);
        }
    }
}
