/*
 * Defines three request types for the Android payment flow. Start carries an item template id; end
 * and cancel carry a product id, signed data, signature and receipt id. Each override builds on
 * the base request rather than replacing it. IsValid checks the base first. ToPostData appends
 * URL-escaped fields after the base's form data. Pack and Unpack append and read fields after the
 * base's, in one fixed order, through a shared cursor. All three report IsSync true.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Talrora.Net;

namespace Talrora.Net
{
    public class ReqAndroidPaymentCancel : ReqApiBase
    {
        public override string ApiName { get { return "android_payment_cancel"; } }
        public override bool IsSync { get { return true; } }

        public string productId { get; set; }
        public string signed_data { get; set; }
        public string signature { get; set; }
        public string talrora_receipt_id { get; set; }

        public override bool IsValid()
        {
            if( !base.IsValid() ) return false;

            // Stops at the first field that fails, so later fields go unchecked.
            if( !IsValid_string(productId, true) ) return false;
            if( !IsValid_string(signed_data, true) ) return false;
            if( !IsValid_string(signature, true) ) return false;
            if( !IsValid_string(talrora_receipt_id, true) ) return false;

            return true;
        }

        public override string ToPostData()
        {
            var builder = new StringBuilder();

            builder.Append(base.ToPostData());
            // The separator is added only when the base produced data. With empty base output the
            // result starts directly with "productId=".
            if( builder.Length > 0 ) builder.Append("&");

            builder.Append("productId=" + EscapeURL(productId));
            builder.Append("&signed_data=" + EscapeURL(signed_data));
            builder.Append("&signature=" + EscapeURL(signature));
            builder.Append("&talrora_receipt_id=" + EscapeURL(talrora_receipt_id));

            return builder.ToString();
        }

        /// <summary>
        /// This field order is the layout inside a saved request queue. Unpack must read in the
        /// same order, and reordering misaligns data saved earlier.
        /// </summary>
        public override object[] Pack()
        {
            var list = new List<object>();
            list.AddRange(base.Pack());

            list.Add(productId);
            list.Add(signed_data);
            list.Add(signature);
            list.Add(talrora_receipt_id);

            return list.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            // After the base has read its own fields, __count points at productId.
            base.Unpack(obj, ref __count);

            // A value stored as byte[] is decoded as UTF-8. Any other value becomes an empty
            // string, and the cursor still advances, so the following fields stay aligned.
            if( obj[__count] is byte[] ){
                productId = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                productId = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                signed_data = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                signed_data = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                signature = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                signature = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                talrora_receipt_id = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                talrora_receipt_id = string.Empty;
                ++__count;
            }
        }
    }

    /// <summary>
    /// Same four fields, validation, post layout and packed layout as the cancel request; only
    /// ApiName differs.
    /// </summary>
    public class ReqAndroidPaymentEnd : ReqApiBase
    {
        public override string ApiName { get { return "android_payment_end"; } }
        public override bool IsSync { get { return true; } }

        public string productId { get; set; }
        public string signed_data { get; set; }
        public string signature { get; set; }
        public string talrora_receipt_id { get; set; }

        public override bool IsValid()
        {
            if( !base.IsValid() ) return false;

            if( !IsValid_string(productId, true) ) return false;
            if( !IsValid_string(signed_data, true) ) return false;
            if( !IsValid_string(signature, true) ) return false;
            if( !IsValid_string(talrora_receipt_id, true) ) return false;

            return true;
        }

        public override string ToPostData()
        {
            var builder = new StringBuilder();

            builder.Append(base.ToPostData());
            if( builder.Length > 0 ) builder.Append("&");

            builder.Append("productId=" + EscapeURL(productId));
            builder.Append("&signed_data=" + EscapeURL(signed_data));
            builder.Append("&signature=" + EscapeURL(signature));
            builder.Append("&talrora_receipt_id=" + EscapeURL(talrora_receipt_id));

            return builder.ToString();
        }

        /// <summary>
        /// Must stay in step with Unpack below, field for field.
        /// </summary>
        public override object[] Pack()
        {
            var list = new List<object>();
            list.AddRange(base.Pack());

            list.Add(productId);
            list.Add(signed_data);
            list.Add(signature);
            list.Add(talrora_receipt_id);

            return list.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);

            // Same decoding rule as the cancel request: a non-byte[] value becomes empty and the
            // cursor still moves by one.
            if( obj[__count] is byte[] ){
                productId = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                productId = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                signed_data = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                signed_data = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                signature = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                signature = string.Empty;
                ++__count;
            }

            if( obj[__count] is byte[] ){
                talrora_receipt_id = Encoding.UTF8.GetString(obj[__count++] as byte[]);
            }
            else {
                talrora_receipt_id = string.Empty;
                ++__count;
            }
        }

    }

    /// <summary>
    /// Carries a single integer field after the base's fields.
    /// </summary>
    public class ReqAndroidPaymentStart : ReqApiBase
    {
        public override string ApiName { get { return "android_payment_start"; } }
        public override bool IsSync { get { return true; } }

        public int item_template_id { get; set; }

        public override bool IsValid()
        {
            if( !base.IsValid() ) return false;

            // The range spans all of Int32, so no value is rejected for being out of range.
            if( !IsValid_int(item_template_id, true, System.Int32.MinValue, System.Int32.MaxValue) ) return false;

            return true;
        }

        public override string ToPostData()
        {
            var builder = new StringBuilder();

            builder.Append(base.ToPostData());
            if( builder.Length > 0 ) builder.Append("&");

            // The integer is written as decimal text, which needs no URL escaping.
            builder.Append("item_template_id=" + item_template_id);

            return builder.ToString();
        }

        public override object[] Pack()
        {
            var list = new List<object>();
            list.AddRange(base.Pack());

            list.Add(item_template_id);

            return list.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);

            // Convert.ToInt32 accepts whichever integer type the unpacker produced for the stored
            // value.
            item_template_id = System.Convert.ToInt32(obj[__count++]);
        }
    }
}
