/*
 * Claims a bonus via line_lv_bonus for a given town_lv, a short checked with lower bound 1. The
 * level is posted as town_lv=N and packed after the base fields.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ボーナス領収
    /// </summary>
    /// <description>
    /// ボーナス領収。
    /// </description>
    public class ReqLineLvBonus : ReqApiBase
    {
        public ReqLineLvBonus() : base() { }

        public override string ApiName { get { return "line_lv_bonus"; } }
        public override bool IsSync { get { return true; } }

        /// <summary>
        /// 街のレベル
        /// </summary>
        public short town_lv { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // town_lv is checked against the bounds 1 and short.MaxValue, so the lower bound here
            // is 1 rather than 0.
            if(IsValid_short(town_lv, true, 1, short.MaxValue) == false) return false;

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
            // For town_lv 5 with an empty base string, the result is "town_lv=5".
            sb.Append("town_lv=" + this.town_lv);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            System.Collections.Generic.List<object> array = new System.Collections.Generic.List<object>();
            array.AddRange(base.Pack());
            array.Add(this.town_lv);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Convert.ToInt16 reads the slot back; a stored value beyond short range throws
            // OverflowException rather than wrapping.
            this.town_lv = System.Convert.ToInt16(obj[__count++]);
        }
    }
}
