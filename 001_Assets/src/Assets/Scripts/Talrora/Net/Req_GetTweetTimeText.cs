/*
 * Requests get_tweet_time_text for one integer language_id. The id is checked, written as
 * language_id=N into the POST data and packed after the base fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talrora.Net
{
    /// <summary>
    /// ツイート時の時間表示テキスト取得
    /// </summary>
    public class ReqGetTweetTimeText : ReqApiBase
    {
        public ReqGetTweetTimeText() : base() { }

        public override string ApiName { get { return "get_tweet_time_text"; } }
        
        public override bool IsSync { get { return true; } }

        public int language_id { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // language_id is checked by IsValid_int against the bounds 0 and int.MaxValue; if that
            // fails, the request is invalid.
            if(IsValid_int(language_id, true, 0, int.MaxValue) == false) return false;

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
            // With base text "a=1" and language_id 2, this yields "a=1&language_id=2"; the number
            // is written unescaped.
            sb.Append("language_id=" + this.language_id);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            List<object> array = new List<object>();
            array.AddRange(base.Pack());
            array.Add(this.language_id);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Convert.ToInt32 takes the next slot whatever its boxed numeric type and advances
            // __count by one.
            this.language_id = System.Convert.ToInt32(obj[__count++]);
        }
    }
}
