/*
 * Wraps the get_player_invite_code request, which carries one invite_code string. The string is
 * URL-escaped into the POST data and stored in the packed array after the base fields.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// プレイヤー招待コード取得
    /// </summary>
    /// <description>
    /// プレイヤー招待コード取得
    /// </description>
    public class ReqGetPlayerInviteCode : ReqApiBase
    {
        public ReqGetPlayerInviteCode() : base() { }

        public override string ApiName { get { return "get_player_invite_code"; } }
		public override bool IsSync { get { return true; } }
        
        /// <summary>
        /// 招待コード
        /// </summary>
        public string invite_code { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            // No check beyond the base one is made, so an empty or null invite_code still counts
            // as valid here.
            if (base.IsValid() == false) return false;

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
            // invite_code goes through EscapeURL and is joined to the base text by '&' only when
            // that text is non-empty.
            sb.Append("invite_code=" + EscapeURL(this.invite_code));

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.invite_code);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Reads exactly one slot for invite_code. The slot is decoded as UTF-8 when it holds a
            // byte array; otherwise the code is set to empty while the index still moves past it.
            if (obj[__count] is byte[]) this.invite_code = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.invite_code = string.Empty; __count++; }
        }
    };
}
