/*
 * Asks get_random_player_id for as many random player ids as count gives. count is checked with
 * lower bound 1, posted as count=N and packed after the base fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ランダム取得のプレイヤID取得
    /// </summary>
    /// <description>
    /// ランダム取得のプレイヤID取得。
    /// </description>
    public class ReqGetRandomPlayerId : ReqApiBase
    {
        public ReqGetRandomPlayerId() : base() { }

        public override string ApiName { get { return "get_random_player_id"; } }
        public override bool IsSync { get { return true; } }
        /// <summary>
        /// 取得総数
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // count is checked against the bounds 1 and int.MaxValue, a lower bound of 1 rather
            // than 0.
            if(IsValid_int(count, true, 1, int.MaxValue) == false) return false;

            return true;
        }

        /// <summary>
        /// POSTデータ文字列化
        /// </summary>
        /// <returns>POSTデータ文字列</returns>
        public override string ToPostData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToPostData());
            if(0 < sb.Length) sb.Append("&");
            // For count 10 with an empty base, this gives "count=10".
            sb.Append("count=" + this.count);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.count);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Reads exactly one slot back into count, at the position where Pack appended it.
            // Convert.ToInt32 turns a null slot into 0, and a value outside int range throws
            // OverflowException.
            this.count = System.Convert.ToInt32(obj[__count++]);
        }
    };
}
