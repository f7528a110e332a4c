/*
 * Builds the get_planter_list request, which carries one unsigned flag. The flag is
 * bounds-checked, appended to the base POST string, and written to and read back from the packed
 * object array in the same slot order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talrora.Net
{
    /// <summary>
    /// planterリスト取得
    /// </summary>
    public class ReqGetPlanterList : ReqApiBase
    {
        public ReqGetPlanterList() : base() { }

        public override string ApiName { get { return "get_planter_list"; } }
        
        public override bool IsSync { get { return true; } }

        /// <summary>
        /// マスターフラグ
        /// </summary>
        public uint master_flag { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // master_flag is checked by IsValid_uint against the bounds 0 and 1; if that check
            // fails, the whole request is invalid.
            if(IsValid_uint(master_flag, false, 0, 1) == false) return false;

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
            // The '&' goes in only when the base produced text, so with an empty base and
            // master_flag 1 the result is just "master_flag=1".
            if(0 < sb.Length) sb.Append("&");
            sb.Append("master_flag=" + this.master_flag);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.master_flag);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Reads exactly the one slot Pack appended after the base fields. Convert.ToUInt32
            // turns a null slot into 0.
            this.master_flag = System.Convert.ToUInt32(obj[__count++]);
        }
    }
}
