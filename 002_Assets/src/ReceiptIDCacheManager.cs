/*
 * Keeps a per-id cache of payment start results, reachable through a static instance set in Awake.
 * Add keeps the first value stored for an id, Get returns null for an unknown id, and Clear
 * removes one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Talrora.Net;
using MeldavelMC.Unity;

/// <summary>
/// レシート情報を保持する 課金で使用
/// </summary>
public class ReceiptIDCacheManager : MonoBehaviour
{
    private Dictionary<string, roc_payment_ios_start> receiptIDCache = new Dictionary<string, roc_payment_ios_start>();

    public static ReceiptIDCacheManager SharedInstance
    {
        get;
        private set;
    }

    private void Awake()
    {
        // The last instance to wake becomes the shared one.
        SharedInstance = this;
    }

    public void Clear(string id)
    {
        receiptIDCache.Remove(id);
    }

    public void ClearAll()
    {
        receiptIDCache.Clear();
    }

    public void PrintReceiptList()
    {
        MCDebug.Log("---------------------------------------- receiptIDCache ----------------------------------------");
        foreach (string k in receiptIDCache.Keys)
        {
            MCDebug.Log("----------------------------------------\nKey: " + k + "\nValue: " + receiptIDCache[k]);
        }
    }

    public roc_payment_ios_start Get(string id)
    {
        if (receiptIDCache.ContainsKey(id) == false)
        {
            return null;
        }

        return receiptIDCache[id];
    }

    public void Add(string id, roc_payment_ios_start ro)
    {
        if (receiptIDCache.ContainsKey(id))
        {
            return;
        }

        receiptIDCache[id] = ro;
    }
}
