/*
 * Names the ios_get_last_receipt_id request; it has no parameters, so validation, POST data and
 * packing are all inherited from ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// talrora_receipt_idの問い合わせ
    /// </summary>
    /// <description>
    /// 最後に購入したアイテムのkkt_receipt_idを問い合わせる
    /// </description>
    public class ReqIosGetLastReceiptId : ReqApiBase
    {
        public ReqIosGetLastReceiptId() : base() { }

        public override string ApiName { get { return "ios_get_last_receipt_id"; } }
        public override bool IsSync { get { return true; } }
    };
}
