/*
 * Handles StoreKit in-app purchase events and confirms each purchase with the game server.
 * Handlers are subscribed while the component is enabled and the app is not paused; bRegistEvent
 * keeps them from being added or removed twice. When a purchase awaits confirmation, a game
 * receipt ID is taken from the cache or requested from the server, sent with the store receipt,
 * and the transaction is finished after the server accepts it. The ticket count from that reply is
 * credited when the success event arrives, and failure or cancellation clears all cached receipt
 * IDs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class StoreKitEventListener : MonoBehaviour
{
    /// <summary>
    /// Filled by GetLastReceiptID and read by SendReceiptToServer after that coroutine completes.
    /// </summary>
    private string lastReceiptID;       // 最後に発行されたレシート

    bool bRegistEvent = false;
    /// <summary>
    /// Set from the server reply in SendReceiptToServer and credited in PurchaseStateSuccessful.
    /// </summary>
    int getTicketNum;

    void Start()
    {
        // 支払い要求されたTransactionをStoreKitが自動的に終了して良いかどうか
        StoreKitManager.autoConfirmTransactions = false;
    }

    /// <summary>
    /// Handlers are removed while the app is paused and added back when it resumes.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if( pause ){
            UnregistEvent();
        }
        else{
            RegistEvent();
        }
    }

    // イベント登録
    void OnEnable()
    {
        RegistEvent();
    }

    // イベント解除
    void OnDisable()
    {
        UnregistEvent();
    }

    void RegistEvent()
    {
        // Guard so repeated enable and resume calls never subscribe the handlers twice.
        if( bRegistEvent ) return;
        bRegistEvent = true;

        MCDebug.Log( "============================== PaymentEvent REGIST !!! ==============================" );
        StoreKitManager.productPurchaseAwaitingConfirmationEvent	+= ProductPurchaseAwaitingConfirmationEvent;
        StoreKitManager.purchaseSuccessfulEvent						+= PurchaseStateSuccessful;
        StoreKitManager.purchaseCancelledEvent						+= PurchaseStateCancelled;
        StoreKitManager.purchaseFailedEvent							+= PurchaseStateFailed;
    }

    void UnregistEvent()
    {
        if( !bRegistEvent ) return;
        bRegistEvent = false;

        MCDebug.Log( "============================== PaymentEvent UNREGIST !!! ==============================" );
        StoreKitManager.productPurchaseAwaitingConfirmationEvent	-= ProductPurchaseAwaitingConfirmationEvent;
		StoreKitManager.purchaseSuccessfulEvent						-= PurchaseStateSuccessful;
        StoreKitManager.purchaseCancelledEvent						-= PurchaseStateCancelled;
        StoreKitManager.purchaseFailedEvent							-= PurchaseStateFailed;
    }

    void ProductPurchaseAwaitingConfirmationEvent( StoreKitTransaction transaction )
    {
        MCDebug.Log( "============================== ProductPurchaseAwaitingConfirmationEvent !!! ==============================" );
        StartCoroutine( SendReceiptToServer( transaction ) );
    }

    // 支払いが完了したのでレシートをサーバーへ送る
    IEnumerator SendReceiptToServer( StoreKitTransaction transaction )
    {
        MCDebug.Log( "============================== Send Receipt GAME_SERVER !!! ==============================" );
        // The game receipt ID must be fetched before it is added to the request, so the coroutine
        // yields on GetLastReceiptID first.
        ReqIosPaymentEnd req    = TalroraNetCommand.REQ_IOS_PAYMENT_END.ToRequest() as ReqIosPaymentEnd;
        req.apple_receipt_id    = transaction.base64EncodedTransactionReceipt;
        yield return StartCoroutine( GetLastReceiptID( transaction.productIdentifier ) );
        req.talrora_receipt_id      = lastReceiptID;

        MCDebug.Log( "============================== Send Data : ==============================" +
            "\napple_receipt_id:\n"  + transaction.base64EncodedTransactionReceipt +
            "\ntalrora_receipt_id:\n"    + lastReceiptID
        );

        req.Connect();
        while( req.IsConnecting )
        {
            yield return null;
        }

        if( req.IsError )
        {
            MCDebug.Log( "============================== Send Receipt REQUEST_ERROR !!! ==============================" );
            // Restores input and removes the loading overlay on error before the result code is
            // checked.
            DidConnectCommonProc();

            // すでに購入済みのアイテムなので購入処理を終えるだけ
            if( req.Response != null && (int)req.Response.ResultCode == 204 )
            {
                StoreKitBinding.finishPendingTransaction( transaction.transactionIdentifier );
            }
            yield break;
        }
        
        MCDebug.Log( "============================== Send Receipt REQUEST_SUCCESS !!! ==============================" );
        // Reads the added ticket count from the reply so the success handler can credit it.
        getTicketNum     = (req.Response.Result[ServerClassCode.roc_ticket_info] as roc_ticket_info).add_ticket;

        // 正常に届いたのでStoreKitを終了報告
        StoreKitBinding.finishPendingTransaction( transaction.transactionIdentifier );
        MCDebug.Log(
            "//----------------------------------------------------------------------------------------------------//\n" +
            "StoreKitBinding.finishPendingTransaction();\n" +
            "transaction.productIdentifier: " + transaction.productIdentifier +
            "//----------------------------------------------------------------------------------------------------//\n"
        );
    }

    void PurchaseStateSuccessful( StoreKitTransaction transaction )
    {
        MCDebug.Log(
            " ============================== PurchaseStateSuccessful ==============================\n" + transaction.ToString()
        );

        MCDebug.Log( "Get Ticket Num : " + getTicketNum );

        // Input is restored before the Market check, so the overlay is cleared even when no market
        // screen exists.
        DidConnectCommonProc();
        if( null == Market.instance )return;

        GameDataManager.AddTicket( getTicketNum );
        Market.instance.UpdateTicketLabel();

        Market.instance.UpdatePurchaseState();
        PopUpWindowFactory.CreateOkLocalize( "MARKET_010", null );
    }

    void PurchaseStateFailed( string error )
    {
        MCDebug.Log( "============================== Purchase FAILED !!! ==============================\nerror: " + error );

        // 全レシートキャッシュのクリア
        ReceiptIDCacheManager.SharedInstance.ClearAll();
        ReceiptIDCacheManager.SharedInstance.PrintReceiptList();
        DidConnectCommonProc();
		PopUpWindowFactory.CreateOk( Localization.instance.Get("MARKET_008") + "(" + error + ")", null );
    }

    void PurchaseStateCancelled( string error )
    {
        MCDebug.Log( "============================== Purchase CANCELL !!! ==============================\nerror: " + error );

        // 全レシートキャッシュのクリア
        ReceiptIDCacheManager.SharedInstance.ClearAll();
        ReceiptIDCacheManager.SharedInstance.PrintReceiptList();
        DidConnectCommonProc();
    }

    // キャッシュレシートがあるかどうか
    IEnumerator GetLastReceiptID( string productID )
    {
        // A cached entry is used once: its receipt ID is taken and the cache entry removed.
        roc_payment_ios_start ro    = ReceiptIDCacheManager.SharedInstance.Get( productID );
        if( ro != null )
        {
            MCDebug.Log(
                "============================== Cache Exist ==============================\n" +
                "productID : "  + productID     + "\n" +
                "receiptID : "  + ro.talrora_receipt_id
            );

            lastReceiptID   = ro.talrora_receipt_id;
            ReceiptIDCacheManager.SharedInstance.Clear( productID );
        }
        else
        {
            MCDebug.Log( "============================== Cache NULL ==============================\nRequest Payment Start" );
            // The loading overlay and input lock begin here and are released by
            // DidConnectCommonProc, either on error below or after the payment-end request.
            WillConnectCommonProc();
            ReqIosPaymentStart req  = TalroraNetCommand.REQ_IOS_PAYMENT_START.ToRequest() as ReqIosPaymentStart;

            // その他のリクエストと形式を合わせるためまずproductIDを16進数へ
            string itemID       = "0x" + productID.Substring( productID.Length - 8 );
            MCDebug.Log( ">------------------------------ productID : " + itemID );
            req.item_template_id    = Convert.ToInt32( itemID, 16 );
            
            req.Connect();
            while( req.IsConnecting )
            {
                yield return null;
            }


            // エラー
            if( req.IsError )
            {
                // On error the receipt ID is cleared.
                lastReceiptID   = null;
                DidConnectCommonProc();
                yield break;
            }

            ro              = req.Response.Result[ServerClassCode.roc_payment_ios_start] as roc_payment_ios_start;
            lastReceiptID   = ro.talrora_receipt_id;
        }
    }

    public static bool IsCanPayment
    {
        // 非対応端末、アイテムの購入を制限する場合はfalse
        get
        {
            // Reports whether the device allows payments.
            return StoreKitBinding.canMakePayments();
        }
    }

    // 共通処理
    private void WillConnectCommonProc()
    {
        UICamera.allowInput = false;
        SystematicLoading.Create();
    }
    private void DidConnectCommonProc()
    {
        UICamera.allowInput = true;
        SystematicLoading.Destroy();
        GameMainManager.bDisableFixTime = false;    // 電話によるポーズ・リジュームの制限を解除する
    }
}
