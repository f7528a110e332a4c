/*
 * Logs in with gid and uuid via login_player_gid_uuid, also sending language and device. All four
 * strings are URL-escaped into the POST data in the order gid, uuid, language, device. They are
 * packed and unpacked in that same order after the base fields, and ReqLoginHelper.LoginByGidUuid
 * fills and connects this request.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ログイン
    /// </summary>
    public class ReqLoginPlayerGidUuid : ReqApiBase
    {
        public ReqLoginPlayerGidUuid() : base() { }

        public override string ApiName { get { return "login_player_gid_uuid"; } }

        public override bool IsSync { get { return true; } }

        public string gid { get; set; }
        public string uuid { get; set; }
        public string language { get; set; }
        public string device { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            // No field check is added, so empty or null gid and uuid pass validation here, unlike
            // the mail and password checks of ReqLoginPlayerEmail.
            if (base.IsValid() == false) return false;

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
            // The separator before gid appears only when the base string is non-empty; the other
            // fields are always joined by '&'.
            if (0 < sb.Length) sb.Append("&");
            sb.Append("gid=" + EscapeURL(this.gid));
            sb.Append("&");
            sb.Append("uuid=" + EscapeURL(this.uuid));
            sb.Append("&");
            sb.Append("language=" + EscapeURL(this.language));
            sb.Append("&");
            sb.Append("device=" + EscapeURL(this.device));

            return sb.ToString();
        }

        public override object[] Pack()
        {
            System.Collections.Generic.List<object> array = new System.Collections.Generic.List<object>();
            array.AddRange(base.Pack());
            array.Add(this.gid);
            array.Add(this.uuid);
            array.Add(this.language);
            array.Add(this.device);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Each slot is UTF-8 decoded when it is a byte array; otherwise the field becomes
            // empty. __count moves by one either way, so four slots are always consumed.
            if (obj[__count] is byte[]) this.gid = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.gid = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.uuid = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.uuid = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.language = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.language = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.device = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.device = string.Empty; __count++; }
        }
    };
}
