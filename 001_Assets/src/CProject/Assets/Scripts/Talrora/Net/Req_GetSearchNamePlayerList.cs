/*
 * Searches players by name via get_search_name_player_list, paging with offset and count.
 * player_name is URL-escaped while the two ints are written as plain numbers. The three fields are
 * packed and unpacked in the order name, offset, count after the base fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 名前からのプレイヤー検索リスト（オフセットとリミット指定ができる)
    /// </summary>
    /// <description>
    /// 名前からのプレイヤー検索リスト（オフセットとリミット指定ができる)
    /// </description>
    public class ReqGetSearchNamePlayerList : ReqApiBase
    {
        public ReqGetSearchNamePlayerList() : base() { }

        public override string ApiName { get { return "get_search_name_player_list"; } }
        public override bool IsSync { get { return true; } }
        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string player_name { get; set; }
        /// <summary>
        /// オフセット
        /// </summary>
        public int offset { get; set; }
        /// <summary>
        /// リミット
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // player_name goes through IsValid_string, while offset and count are checked against
            // the full int range, unlike the lower bound of 1 that ReqGetRandomPlayerId gives its
            // count.
            if(IsValid_string(player_name, true) == false) return false;
            if(IsValid_int(offset, true, int.MinValue, int.MaxValue) == false) return false;
            if(IsValid_int(count, true, int.MinValue, int.MaxValue) == false) return false;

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
            // With offset 20 and count 10, this yields "player_name=...&offset=20&count=10" after
            // any base text and '&'.
            sb.Append("player_name=" + EscapeURL(this.player_name));
            sb.Append("&");
            sb.Append("offset=" + this.offset);
            sb.Append("&");
            sb.Append("count=" + this.count);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.player_name);
            array.Add(this.offset);
            array.Add(this.count);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // A name slot that is not a byte array becomes empty but is still consumed, so offset
            // and count are read from the next two slots in order.
            if (obj[__count] is byte[]) this.player_name = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.player_name = string.Empty; __count++; }
            this.offset = System.Convert.ToInt32(obj[__count++]);
            this.count = System.Convert.ToInt32(obj[__count++]);
        }
    }
}
