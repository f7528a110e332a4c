/*
 * Queues API requests and sends them one at a time from Update, ordered by priority and then by
 * the order they were added. Sync requests go straight into the live queue. Non-sync ones that
 * fail, or that are still pending when StopRequest runs, move to a deferred queue. That queue is
 * retried every asyncInterval while the network is reachable, or pulled back at once when a sync
 * request is enqueued. The deferred work can be written to an encrypted MessagePack file on pause
 * or quit and read back with LoadAsyncQueue. A frame-counted mini loading indicator follows
 * whether requests are pending, and FixServerTime measures the gap between server and local
 * clocks.
 */
#define _MC_ENABLE_CONSOLE_LOG_
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using MeldavelMC.Unity.IO;

public class TalroraRequestManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a request with its enqueue sequence number and priority. addOrder also serves as the
    /// identity used to find and de-duplicate entries across both queues.
    /// </summary>
    private class ReqInfo
    {
        public ReqApiBase req { get; private set; }
        public int addOrder { get; private set; }
        public int priority { get; private set; }

        public ReqInfo(ReqApiBase _req, int order, int _priority = 1000)
        {
            req = _req;
            addOrder = order;
            priority = _priority;
        }
    }
    /// <summary>
    /// Shows the mini loading indicator only after more than AppearWaitFrame consecutive frames
    /// with pending requests, and removes it after more than DisppearWaitFrame consecutive idle
    /// frames. One counter serves both phases and is reset to zero whenever the opposite condition
    /// holds.
    /// </summary>
    private static class MiniLoadingMng
    {
        private static int count = 0;
        private static readonly int AppearWaitFrame = 150;
        private static readonly int DisppearWaitFrame = 30;

        public static void Update()
        {
            if( SystematicLoading.goMini == null ){
            
                if( SharedInstance.IsRequest ){
                    if( (++count) > AppearWaitFrame ){
                        SystematicLoading.CreateMini();
                    }
                }
                else {
                    count = 0;
                }
            }
            else {
                if( SharedInstance.IsRequest ){
                    count = 0;
                }
                else {
                    if( (++count) > DisppearWaitFrame ){
                        SystematicLoading.DestroyMini();
                    }
                }
            }
        }
    }

    //---------------------------------------------------------------

    static readonly string NET_TAG = "TalroraRequestManager";

    /// <summary>
    /// Time of the last deferred-queue check, from MCSystem.GetUnixTimeNow. It is compared with
    /// asyncInterval in the same units.
    /// </summary>
    private ulong asyncLastTime;
    /// <summary>
    /// Minimum gap between deferred-queue checks. ForceRequestAsync zeroes asyncLastTime so the
    /// next check passes regardless of this value.
    /// </summary>
    public ulong asyncInterval = 300;
    /// <summary>
    /// Ever-increasing counter given to each new ReqInfo, including entries rebuilt by
    /// LoadAsyncQueue, so no two entries share an order.
    /// </summary>
    private int addOrder;
    /// <summary>
    /// True from the moment a request is sent until its DidLoad completion callback runs. It blocks
    /// both UpdateRequest and UpdateAsync, so only one request is ever in flight.
    /// </summary>
    private bool bRequesting;

    /// <summary>
    /// Live queue that UpdateRequest sorts and sends from.
    /// </summary>
    private List<ReqInfo> reqQueue = new List<ReqInfo>();
    /// <summary>
    /// Deferred non-sync requests waiting for the next retry or for a sync request to pull them
    /// back.
    /// </summary>
    private List<ReqInfo> reqQueueAsync = new List<ReqInfo>();

    /// <summary>
    /// Set while FixServerTime's request is outstanding, so repeated calls return at once instead
    /// of sending again.
    /// </summary>
    public bool bReqServerTime;

    //---------------------------------------------------------------

    public static TalroraRequestManager SharedInstance { get; private set; }
    public bool IsRequest { get { return reqQueue.Count > 0; } }
    public int RequestCount { get { return reqQueue.Count; } }

    /// <summary>
    /// Gates SaveAsyncQueue and, unless forced, DeleteAsyncFile. Awake starts it as false.
    /// </summary>
    public bool IsAsyncQueueSavable { get; set; }
    public bool IsForceIgnoreServerError { get; set; }

    //---------------------------------------------------------------
    // MonoBehaviour
    //---------------------------------------------------------------

    void Awake ()
    {
        asyncLastTime = MCSystem.GetUnixTimeNow();
        IsAsyncQueueSavable = false;
        addOrder = 0;
        bRequesting = false;
        SharedInstance = this;
    }

    void Start()
    {
        // Builds a header of the form "talrora/<client version> <operating system> unity".
        MCNetManager.SharedInstance.HttpHeaders["User-Agent"] = "talrora/" + Talrora.ClientVersion.CurrentVersion + " " + SystemInfo.operatingSystem + " unity";
        MCDebug.Log("Header[User-Agent]=" + MCNetManager.SharedInstance.HttpHeaders["User-Agent"]);
    }

    void OnDestroy()
    {
        SharedInstance = null;
    }

	void Update()
    {
        // The live queue is served before the deferred check. Both return early while a request is
        // in flight.
        UpdateRequest();
        UpdateAsync();

        MiniLoadingMng.Update();
    }

    void OnApplicationPause(bool pause)
    {
        MCDebug.Log("TalroraRequestManager.OnApplicationPause=" + pause);
        // On pause, the retry timer restarts and pending non-sync work is saved. On resume the
        // file is deleted, while the in-memory queues carry on unchanged.
        if( pause ){
            asyncLastTime = MCSystem.GetUnixTimeNow();
            SaveAsyncQueue();
        }
        else {
            DeleteAsyncFile();
        }
    }

    void OnApplicationQuit()
    {
        // Connections under both tags are stopped before saving.
        StopAll();
        SaveAsyncQueue();
    }

    /// <summary>
    /// A sync request first pulls every deferred request back into the live queue, so
    /// UpdateRequest's sort sends them together by priority and order. A non-sync request joins the
    /// deferred queue when that queue is non-empty, so it waits behind earlier deferred work;
    /// otherwise it goes straight to the live queue. Lower priority values are sent first, and the
    /// default is 1000.
    /// </summary>
    public void EnqueueConnect(ReqApiBase req, int priority = 1000)
    {
        List<ReqInfo> list = reqQueue;
        if( req.IsSync ){
            LoadReqFromAsync();
        }
        else if( reqQueueAsync.Count > 0 ){
            list = reqQueueAsync;
        }
        ReqInfo info = new ReqInfo(req, addOrder++, priority);
        list.Add(info);
    }

    public void StopRequest()
    {
        // Copies live non-sync entries into the deferred queue and re-sorts it by addOrder. The
        // live queue is then dropped, sync requests included, and the retry timer restarts.
        // Connections already in flight are not stopped here.
        RestoreAsync();
        SortAsyncOrder();
        reqQueue.Clear();

        asyncLastTime = MCSystem.GetUnixTimeNow();
    }

    private void StopAll()
    {
        MCNetManager.SharedInstance.StopForTag(NetTag(true));
        MCNetManager.SharedInstance.StopForTag(NetTag(false));
    }

    public string NetTag(bool bSync)
    {
        // For example, NetTag(true) gives "TalroraRequestManagerSync" and NetTag(false) gives
        // "TalroraRequestManager".
        if( bSync ) return NET_TAG + "Sync";
        return NET_TAG;
    }

    public void ForceRequestAsync()
    {
        // With the timestamp at zero, UpdateAsync's interval check passes on the next frame that
        // has no request in flight.
        asyncLastTime = 0;
    }

    //---------------------------------------------------------------
    // Request
    //---------------------------------------------------------------

    private void UpdateRequest()
    {
        // Sends only when nothing is in flight, the queue has entries and an API server address is
        // known.
        if( bRequesting ) return;
        if( reqQueue.Count <= 0 ) return;
        if( string.IsNullOrEmpty(TalroraApp.SharedInstance.VersionManager.GetApiServer()) ) return;

        // Example: entries (priority 1000, order 3) and (priority 500, order 7) sort with the 500
        // entry first. With equal priorities the lower addOrder, the earlier enqueue, goes first.
        reqQueue.Sort((ReqInfo a, ReqInfo b) => {
            if( a.priority == b.priority ) return a.addOrder - b.addOrder;
            return a.priority - b.priority;
        });

        // Stays set until DidLoad's completion callback, so the next send waits for response
        // handling to finish.
        bRequesting = true;

        var info = reqQueue[0];

        MCDebug.Log("UpdateRequest cmd=" + info.req.Command.ToString() + " order=" + info.addOrder);
        info.req.ConnectToServer(TalroraApp.SharedInstance.VersionManager.GetApiServer(), (MCNetConnection con) => {
            // Treated as failure: no connection object, an error flag, or an empty response body.
            if( con == null || con.IsError || con.ResponseData == null || con.ResponseData.Length <= 0 ){
                // A failed non-sync request is copied to the deferred queue. The scan then looks
                // for a sync request behind it. If none remains, the whole live queue, all
                // non-sync, moves to the deferred queue and is cleared, so the rest wait for the
                // next retry. If one remains, only this entry is removed below and sending
                // continues.
                if( !info.req.IsSync ){
                    AddAsyncQueue(info);
                    
                    int i = 1;
                    for(i = 1; i < reqQueue.Count; i++){
                        if( reqQueue[i].req.IsSync ) break;
                    }

                    if( i == reqQueue.Count ){
                        reqQueue.RemoveAt(0);
                        RestoreAsync();
                        reqQueue.Clear();
                    }
                }
            }

            // The sent entry is found by addOrder rather than assumed at index 0. StopRequest or
            // the failure branch may have cleared or refilled the queue while the response was
            // pending. If nothing matches, nothing is removed.
            int removeIdx = -1;
            for(int i = 0; i < reqQueue.Count; i++){
                if( reqQueue[i].addOrder == info.addOrder ){
                    removeIdx = i;
                    break;
                }
            }
            if( removeIdx >= 0 ) reqQueue.RemoveAt(removeIdx);
            
            // DidLoad receives the connection on failure too, even when it is null.
            info.req.DidLoad(con, () => {
                bRequesting = false;
            });
        });
    }

    //---------------------------------------------------------------
    // AsyncRequest
    //---------------------------------------------------------------
    private void UpdateAsync()
    {
        if( bRequesting ) return;
        // The timestamp is refreshed before the empty-queue and reachability checks. Example:
        // interval 300 and last check at 1000 means a call at 1299 returns. At 1300 it stamps
        // 1300, and only then moves entries if any exist and the network is reachable; otherwise
        // the next try waits another full interval.
        if( MCSystem.GetUnixTimeNow() - asyncLastTime < asyncInterval ) return;
        asyncLastTime = MCSystem.GetUnixTimeNow();
        if( reqQueueAsync.Count <= 0 ) return;
        if( !Reachability.IsReachable() ) return;

        MCDebug.Log("UpdateAsync");

        LoadReqFromAsync();
    }

    private void LoadReqFromAsync()
    {
        // Appends deferred entries after the live ones. UpdateRequest's sort decides the real
        // sending order.
        reqQueue.AddRange(reqQueueAsync);
        reqQueueAsync.Clear();
    }

    private void RestoreAsync()
    {
        // Copies without removing from the live queue; each caller clears the live queue itself.
        foreach(var info in reqQueue){
            if( info.req.IsSync ) continue;
            AddAsyncQueue(info);
        }
    }

    private void AddAsyncQueue(ReqInfo info)
    {
        // A request already deferred, matched by addOrder, is not added twice.
        foreach(var item in reqQueueAsync){
            if( item.addOrder == info.addOrder ){
                return;
            }
        }

        reqQueueAsync.Add(info);
        MCDebug.Log("reqQueueAsync Add 0 req=" + info.req.Command.ToString() + " order=" + info.addOrder);
    }

    private void SortAsyncOrder()
    {
        reqQueueAsync = reqQueueAsync.OrderBy(p => p.addOrder).ToList();
    }

    public void SaveAsyncQueue()
    {
        // Writes nothing unless IsAsyncQueueSavable is set.
        if( !IsAsyncQueueSavable ) return;

        // Merges the deferred queue with live non-sync entries not already in it and sorts by
        // addOrder. Sync requests are never saved.
        var queue = new List<ReqInfo>(reqQueueAsync);
        foreach(var info in reqQueue){
            if( info.req.IsSync ) continue;

            int i = 0;
            for(i = 0; i < queue.Count; i++){
                if( queue[i].addOrder == info.addOrder ) break;
            }
            if( i != queue.Count ) continue;
            queue.Add(info);
        }
        queue = queue.OrderBy(p => p.addOrder).ToList();

        MCDebug.Log("SaveAsyncQueue");

        // Flattened as command/payload pairs. For two requests A and B the array is [cmdA, packA,
        // cmdB, packB].
        var saveData = new object[queue.Count * 2];
        for(int i = 0, iMax = queue.Count; i < iMax; i++){
            MCDebug.Log(queue[i].req.Command.ToString() + " order=" + queue[i].addOrder);
            saveData[i * 2] = (int)queue[i].req.Command;
            saveData[i * 2 + 1] = queue[i].req.Pack();
        }

        BoxingPacker _packer = new BoxingPacker();
        byte[] packed = _packer.Pack(saveData);
        // The packed bytes are encrypted with DesCrypt keyed by the UTF-8 bytes of
        // ClientDefine.AsyncReqKey. The file name is the MD5Hash of "async.dat" in the caches
        // directory, the same path DeleteAsyncFile and LoadAsyncQueue use.
        packed = DesCrypt.Encrypt(Encoding.UTF8.GetBytes(ClientDefine.AsyncReqKey), packed);
        File.WriteAllBytes(MCSystem.CachesDirectoryPath + "/" + MD5Hash.ComputeHash("async.dat"), packed);
    }

    public void ClearAsyncQueue()
    {
        reqQueueAsync.Clear();
    }

    public void DeleteAsyncFile(bool bForce = false)
    {
        if( !bForce && !IsAsyncQueueSavable ) return;
        
        var path = MCSystem.CachesDirectoryPath + "/" + MD5Hash.ComputeHash("async.dat");
        if( !File.Exists(path) ) return;

        File.Delete(path);
    }

    public bool LoadAsyncQueue()
    {
        var path = MCSystem.CachesDirectoryPath + "/" + MD5Hash.ComputeHash("async.dat");
        // Returns false when no saved file exists. Otherwise the deferred queue is replaced by the
        // file's contents and true is returned.
        if( !File.Exists(path) ) return false;

        MCDebug.Log("LoadAsyncQueue");
        
        reqQueueAsync.Clear();

        byte[] loadData = File.ReadAllBytes(path);
        loadData = DesCrypt.Decrypt(Encoding.UTF8.GetBytes(ClientDefine.AsyncReqKey), loadData);

        BoxingPacker _packer = new BoxingPacker();
        object[] obj = (object[])_packer.Unpack(loadData);
        // Each pair is rebuilt with the command's ToRequest, then Unpack reads the payload from a
        // cursor starting at 0. Fields must be read in the order Pack wrote them. obj.Length / 2
        // pairs are read, so an odd trailing element is ignored.
        for(int i = 0; i < obj.Length / 2; i++){
            var cmd = (TalroraNetCommand)Convert.ToInt32(obj[i * 2]);
            var req = cmd.ToRequest();
            
            int count = 0;
            req.Unpack((object[])obj[i * 2 + 1], ref count);

            MCDebug.Log(cmd.ToString());
            MCDebug.Log("post=" + req.ToPostData());

            // Entries get fresh addOrder values from the counter. File order is kept, but the
            // numbers differ from the ones saved.
            var info = new ReqInfo(req, addOrder++);
            AddAsyncQueue(info);
        }

        // The file is deleted after loading, so a saved queue is read back at most once.
        File.Delete(path);

        return true;
    }

    public void CheckPlayerIdAsyncReq(uint player_id)
    {
        // Drops deferred requests whose player_id differs from the given one. They are collected
        // first because removing from reqQueueAsync inside its own foreach would throw.
        var removeList = new List<ReqInfo>();

        MCDebug.Log("CheckPlayerIdAsyncReq player_id=" + player_id);

        foreach(var info in reqQueueAsync){
            MCDebug.Log("cmd=" + info.req.Command.ToString() + " player_id=" + info.req.player_id);
            if( info.req.player_id != player_id ){
                removeList.Add(info);
            }
        }

        foreach(var info in removeList){
            reqQueueAsync.Remove(info);
        }
    }

    //---------------------------------------------------------------
    // check server time
    //---------------------------------------------------------------

    public void FixServerTime(Action callback = null)
    {
        // The callback runs on every path: at once when no login has happened or a check is
        // already running, and otherwise after the response, whether it failed or not.
        if( ReqLoginHelper.LastLoginType == ReqLoginHelper.LoginType.None ){
            if( callback != null ) callback();
            return;
        }

        if( bReqServerTime ){
            if( callback != null ) callback();
            return;
        }

        // The flag and the full loading screen both stay until the response arrives.
        bReqServerTime = true;
        SystematicLoading.Create();
        TalroraNetCommand.REQ_GET_SERVER_TIME.ToRequest().Connect((bool IsError, TalroraNetResponse res) => {
            SystematicLoading.Destroy();
            bReqServerTime = false;

            if( IsError ){
                if( callback != null ) callback();
                return;
            }

            var serverTimeCache = res.Result[ServerClassCode.roc_server_time] as roc_server_time;
            if( serverTimeCache == null ){
                if( callback != null ) callback();
                return;
            }

            // Example: server_time 5010 with local time 5000 gives a gap of 10. The gap is
            // negative when the local clock runs ahead.
            MCSystem.ServerTimeGap = serverTimeCache.server_time - (long)MCSystem.GetUnixTimeNow();
            MCDebug.Log("ServerTimeGap=" + MCSystem.ServerTimeGap);
            if( callback != null ) callback();
        }, 1000);
    }
}
