/*
 * Models the "register_twitter" request, which carries a single string id after the ReqApiBase
 * data and reports true for IsSync. It follows the same pattern as ReqRegisterFacebook: the id is
 * escaped with EscapeURL for form data and decoded from UTF-8 bytes when unpacked.
 */
namespace Talrora.Net
{
    using System.Collections.Generic;
    using System.Text;

    public class ReqRegisterTwitter : ReqApiBase
    {
        public ReqRegisterTwitter()
        {
        }

        public override string ApiName
        {
            get
            {
                return "register_twitter";
            }
        }

        public override bool IsSync
        {
            get
            {
                // This request reports true for IsSync.
                return true;
            }
        }

        public string twitter_id { get; set; }

        /// <summary>
        /// The id is checked with IsValid_string after the base check passes.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_string(this.twitter_id, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The id is appended to the base items as a string.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.twitter_id);
            return list.ToArray();
        }

        /// <summary>
        /// The id is URL-escaped with EscapeURL before being appended, after a "&amp;" when the
        /// base wrote text.
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("twitter_id=" + base.EscapeURL(this.twitter_id));
            return builder.ToString();
        }

        /// <summary>
        /// A byte array is decoded as UTF-8. Anything else sets the id to an empty string. __count
        /// moves forward by 1 either way, so later slots stay aligned.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            if (obj[__count] is byte[])
            {
                Encoding encoding = Encoding.UTF8;
                object[] values = obj;
                int index = __count++;
                this.twitter_id = encoding.GetString(values[index] as byte[]);
            }
            else
            {
                this.twitter_id = string.Empty;
                __count++;
            }
        }
    }
}
