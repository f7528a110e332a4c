/*
 * Claims a login bonus bonus via line_login_bonus_bonus, sending an unsigned bonus_id and a short
 * login_count. Both are checked against their full type ranges and written as plain numbers into
 * the POST data. They are packed and unpacked in the order bonus_id, login_count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ログインボーナスボーナス取得処理
    /// </summary>
    /// <description>
    /// ログインボーナスボーナス取得処理
    /// </description>
    public class ReqLineLoginBonusBonus : ReqApiBase
    {
        public ReqLineLoginBonusBonus() : base() { }

        public override string ApiName { get { return "line_login_bonus_bonus"; } }
        public override bool IsSync { get { return true; } }
        /// <summary>
        /// ビッグボーナスリストのID
        /// </summary>
        public uint bonus_id { get; set; }
        /// <summary>
        /// ログインボーナスの進捗の完了ログイン回数
        /// </summary>
        public short login_count { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // The bounds span each type's whole range: 0 to uint.MaxValue for bonus_id, and
            // short.MinValue to short.MaxValue for login_count.
            if(IsValid_uint(bonus_id, true, 0, uint.MaxValue) == false) return false;
            if(IsValid_short(login_count, true, short.MinValue, short.MaxValue) == false) return false;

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
            // bonus_id 3 and login_count 7 after an empty base give "bonus_id=3&login_count=7".
            sb.Append("bonus_id=" + this.bonus_id);
            sb.Append("&");
            sb.Append("login_count=" + this.login_count);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.bonus_id);
            array.Add(this.login_count);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Convert.ToUInt32 and Convert.ToInt16 throw OverflowException if a slot holds a value
            // outside uint or short range, such as -1 for bonus_id.
            this.bonus_id = System.Convert.ToUInt32(obj[__count++]);
            this.login_count = System.Convert.ToInt16(obj[__count++]);
        }
    };
}
