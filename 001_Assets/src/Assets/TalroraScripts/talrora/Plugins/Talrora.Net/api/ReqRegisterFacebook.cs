/*
 * Models the "register_facebook" request, which carries a single string id after the ReqApiBase
 * data and reports true for IsSync. Its form output escapes the id with EscapeURL. Unpack accepts
 * either UTF-8 bytes or any other value in that slot.
 */
namespace Talrora.Net
{
    using System.Collections.Generic;
    using System.Text;

    public class ReqRegisterFacebook : ReqApiBase
    {
        public ReqRegisterFacebook()
        {
        }

        public override string ApiName
        {
            get
            {
                return "register_facebook";
            }
        }

        public string facebook_id { get; set; }

        public override bool IsSync
        {
            get
            {
                // This request reports true for IsSync.
                return true;
            }
        }

        /// <summary>
        /// The id is checked with IsValid_string after the base check passes.
        /// </summary>
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            if (!base.IsValid_string(this.facebook_id, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The id is added to the array as a string.
        /// </summary>
        public override object[] Pack()
        {
            List<object> list = new List<object>();
            list.AddRange(base.Pack());
            list.Add(this.facebook_id);
            return list.ToArray();
        }

        /// <summary>
        /// The id passes through EscapeURL before it is appended. Other request classes in this
        /// group append plain numbers without escaping.
        /// </summary>
        public override string ToPostData()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(base.ToPostData());
            if (builder.Length > 0)
            {
                builder.Append("&");
            }
            builder.Append("facebook_id=" + base.EscapeURL(this.facebook_id));
            return builder.ToString();
        }

        /// <summary>
        /// If the slot holds a byte array, it is decoded as UTF-8. Any other value, including null,
        /// sets the id to an empty string. __count advances by 1 on both paths, so any later fields
        /// stay aligned.
        /// </summary>
        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            if (obj[__count] is byte[])
            {
                Encoding encoding = Encoding.UTF8;
                object[] values = obj;
                int index = __count++;
                this.facebook_id = encoding.GetString(values[index] as byte[]);
            }
            else
            {
                this.facebook_id = string.Empty;
                __count++;
            }
        }
    }
}
