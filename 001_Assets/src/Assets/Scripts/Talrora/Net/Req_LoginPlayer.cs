/*
 * Holds a static login helper and the email login request. ReqLoginHelper remembers the most
 * recent login method, its credentials and its time. It fills the matching login request with the
 * system language and device generation, then connects it. LoginByLastLogin replays that method,
 * and IsNeedRelogin reports when enough time has passed since it. ReqLoginPlayerEmail carries
 * mail, password, language and device, and its IsValid checks mail and password.
 */
using UnityEngine;
using MeldavelMC.Unity;

namespace Talrora.Net
{
    public static class ReqLoginHelper
    {
        public enum LoginType
        {
            None,
            GidUuid,
            EMail,
            Udid
        }

        /// <summary>
        /// Starts as None, the enum default. Each Login call sets it before the request is
        /// connected, and nothing in this class resets it.
        /// </summary>
        public static LoginType LastLoginType { get; private set; }
        /// <summary>
        /// Taken from MCSystem.GetUnixTimeNow when a login request is built, not when its response
        /// arrives.
        /// </summary>
        static ulong lastLoginTime;
        static string lastGid;
        static string lastUuid;
        static string lastUdid;

        public static ReqApiBase LoginByGidUuid(string gid, string uuid, System.Action<bool, TalroraNetResponse> callback = null)
        {
            LastLoginType = LoginType.GidUuid;
            // State is recorded before the request is built, so LoginByLastLogin can repeat this
            // call with the same gid and uuid.
            lastLoginTime = MCSystem.GetUnixTimeNow();
            lastGid = gid;
            lastUuid = uuid;

            ReqLoginPlayerGidUuid request = TalroraNetCommand.REQ_LOGIN_PLAYER_GID_UUID.ToRequest() as ReqLoginPlayerGidUuid;
            request.gid = gid;
            request.uuid = uuid;
            // language is the Unity system language name and device the iPhone generation name,
            // both as enum strings.
            request.language = Application.systemLanguage.ToString();
            request.device = iPhone.generation.ToString();
            request.Connect(callback);

            return request;
        }

        public static ReqApiBase LoginByUdid(string udid, System.Action<bool, TalroraNetResponse> callback = null)
        {
            LastLoginType = LoginType.Udid;
            lastLoginTime = MCSystem.GetUnixTimeNow();
            lastUdid = udid;

            ReqLoginPlayerUdid request = TalroraNetCommand.REQ_LOGIN_PLAYER_UDID.ToRequest() as ReqLoginPlayerUdid;
            request.udid = udid;
            request.language = Application.systemLanguage.ToString();
            request.device = iPhone.generation.ToString();
            request.Connect(callback);

            return request;
        }

        public static ReqApiBase LoginByLastLogin(System.Action<bool, TalroraNetResponse> callback = null)
        {
            // Replays only GidUuid and Udid logins. For None or EMail it sends nothing and returns
            // null, so callers must handle a null request.
            switch (LastLoginType)
            {
            case LoginType.GidUuid: return LoginByGidUuid(lastGid, lastUuid, callback);
            case LoginType.Udid: return LoginByUdid(lastUdid, callback);
            }

            return null;
        }

        public static bool IsNeedRelogin()
        {
            if (LastLoginType == LoginType.None) return false;
            // Relogin is needed only after a login has happened and at least 21600 units of
            // GetUnixTimeNow have elapsed. For example, a login at 1000 gives false at 22599 and
            // true at 22600.
            if (MCSystem.GetUnixTimeNow() - lastLoginTime < 21600ul) return false;

            return true;
        }
    };



    /// <summary>
    /// ログイン
    /// </summary>
    public class ReqLoginPlayerEmail : ReqApiBase
    {
        public ReqLoginPlayerEmail() : base() { }

        public override string ApiName { get { return "login_player_email"; } }

        public override bool IsSync { get { return true; } }

        public string mail { get; set; }
        public string password { get; set; }
        public string language { get; set; }
        public string device { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // Only mail and password are checked; language and device are sent even when empty.
            if(IsValid_string(mail, true) == false) return false;
            if(IsValid_string(password, true) == false) return false;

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
            sb.Append("mail=" + EscapeURL(this.mail));
            sb.Append("&");
            sb.Append("password=" + EscapeURL(this.password));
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
            array.Add(this.mail);
            array.Add(this.password);
            array.Add(this.language);
            array.Add(this.device);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Four string slots are read in Pack order; any slot that is not a byte array becomes
            // empty and still advances __count.
            if (obj[__count] is byte[]) this.mail = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.mail = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.password = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.password = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.language = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.language = string.Empty; __count++; }
            if (obj[__count] is byte[]) this.device = System.Text.Encoding.UTF8.GetString(obj[__count++] as byte[]);
            else { this.device = string.Empty; __count++; }
        }
    };
}
