/*
 * Drives one world icon in the world selection menu through the Lock, Unlock, Search and Release
 * states. Each frame, Update recomputes the state from the parent WorldSelect's TownInfo, rebuilds
 * the visuals when the state changes and refreshes the progress bar and remaining time. A clean
 * tap on an unlocked world asks to start clearing it with tickets or money; this sends a request
 * and changes TownInfo and the player's balance locally. When the timer reaches zero, Lifecycle
 * sends the completion request and marks the world released. A tap on a released world travels to
 * it.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

public class WorldSelectItem : MonoBehaviour
{
    public enum State
    {
        None,
        Lock,
        Unlock,
        Search,
        Release,
    }

    public GameObject   effectPrefab;

    public GameObject goKittyFace;
    public GameObject goAccessory;

    public GameObject goUnlock;
    public GameObject goIconMoney;
    public GameObject goIconTicket;
    public GameObject goNew;

    public UISlider     sliderProgress;
    public UISysFontLabel   labelTime;
    public UISysFontLabel   labelLevel;
    public UISysFontLabel   labelNum;
    public UISysFontLabel   labelRequiredTime;

    public  UISprite    spriteBase;
    /// <summary>
    /// Null for world 0, but the code reads it only in states that world 0 never takes, since world
    /// 0 is always Release.
    /// </summary>
    tm_town_sizeup_info_list itemInfo;
    /// <summary>
    /// Touch bits: a press sets 1 and a drag adds 2, so a release acts only when the value is still
    /// exactly 1.
    /// </summary>
    int                 touchFlag;
    /// <summary>
    /// Starts at None, which GetState never returns, so the first Update always builds the visuals.
    /// </summary>
    State               state;

    WorldSelect         worldSelect;
    int                 world;
    //============================================================================================================
    //! @name Start
    //============================================================================================================

    PopUpWindowYesNo paymentEndDialog;

    public void Init(tm_town_sizeup_info_list _itemInfo, WorldSelect parent)
    {
        this.itemInfo = _itemInfo;
        this.worldSelect = parent;

        this.paymentEndDialog = null;

        this.world = (this.itemInfo == null)? 0: this.itemInfo.size;

        // Run at once so the icon is built in the frame it is created rather than on its next
        // Update.
        Update();
    }


    /// <summary>
    /// Called every frame and once from Init; the timer parts change without any state change, so
    /// they are refreshed outside the state check.
    /// </summary>
    void Update()
    {
        // 状態が変わったら、見た目を作り直す
        State _state = this.GetState();
        if(this.state != _state)
        {
            this.state = _state;
            this.CreateItem();
        }

        // ライフサイクル
        this.Lifecycle();

        // 移動する情報更新
        if(this.sliderProgress != null)
        {
            this.sliderProgress.sliderValue = this.GetTimeRate();
        }
        if(this.labelTime != null)
        {
            this.labelTime.Text = TimeToString( this.GetTimeLeft() );
        }
    }

    void CreateItem()
    {
        // Everything is switched on first, and each state then switches off the parts it doesn't
        // show, so a rebuild after a state change starts from a full set.
        GameObjectUtil.SetActiveRecursively(this.gameObject, true);

		if(Map.world != this.world)
		{
			this.goKittyFace.SetActive(false);
		}

        // The world number plus one, in two hex digits: world 0 uses the sprite ending World01 and
        // world 9 the one ending World0A.
        this.spriteBase.spriteName = "WorldSelect_Icon_World" + (this.world + 1).ToString("X2");
        this.spriteBase.MakePixelPerfect();

        switch(this.state)
        {
            // ロック
            case State.Lock:
                this.spriteBase.enabled = false;
                this.goAccessory.SetActive(false);
                this.labelLevel.Text = string.Format(Localization.instance.Get("MARKET_006"), this.itemInfo.unlock_lv);
                break;

            // アンロック
            case State.Unlock:
                this.goUnlock.SetActive(false);
                this.sliderProgress.gameObject.SetActive(false);
                this.labelTime.gameObject.SetActive(false);
                // A non-zero payment is shown as the ticket cost with the money icon hidden;
                // otherwise, the money price is shown with the ticket icon hidden.
                if(this.itemInfo.payment != 0)
                {
                    this.goIconMoney.SetActive(false);
                    labelNum.Text = itemInfo.payment.ToString();
                }
                else
                {
                    this.goIconTicket.SetActive(false);
                    this.labelNum.Text = itemInfo.price.ToString();
                }
                this.labelRequiredTime.Text = TimeToString(this.itemInfo.set_time);
                break;

            // 整地中
            case State.Search:
                this.labelRequiredTime.gameObject.SetActive(false);
                this.labelNum.gameObject.SetActive(false);
                this.goIconMoney.SetActive(false);
                this.goIconTicket.SetActive(false);
                this.goUnlock.SetActive(false);
                break;

            // 解放済
            case State.Release:
                this.goAccessory.SetActive(false);
                this.goUnlock.SetActive(false);
                break;
        }

        this.goNew.SetActive(false);
    }

    //============================================================================================================
    //! @name 基本処理
    //============================================================================================================

    void Lifecycle()
    {
        if(this.state != State.Search) { return; }

        // 段階未完了
        if(this.GetTimeLeft() > 0) { return; }

        if(this.paymentEndDialog != null)
        {
            Destroy(this.paymentEndDialog.gameObject);
            this.paymentEndDialog = null;
        }

        // 明示的な終了
        UICamera.allowInput = false;
        // Input stays blocked until the completion request calls back, and the callback turns it
        // on again whatever the result.
        Completion((isError, response) =>
        {
            UICamera.allowInput = true;
        });


        // TownInfo is updated locally at once, so on the next frame GetState returns Release and
        // this completion is not sent again.
        this.worldSelect.TownInfo.now_sizeup_pos = 0;
        // Sets the same bit that WorldReleseCheck reads: world 3 sets bit 2, value 4.
        this.worldSelect.TownInfo.sizeup_flag |= (uint)(1 << (this.world-1));
    }

    void OnDrag()
    {
        this.touchFlag |= 2;
    }

    //============================================================================================================
    //! @name 押したイベント
    //============================================================================================================

    void OnPress(bool bFlag)
    {
        if(bFlag == true)
        {
            this.touchFlag = 1;
            return;
        }
        else
        {
            if(this.touchFlag != 1)
            {
                return;
            }
        }

        // Only a release that followed a press with no drag in between gets this far.
        if( this.state == State.Lock )
        {
            SoundPlayer.PlaySE( SoundPlayer.SE.SE_002 );
            Talrora.PopUpWindowFactory.CreateOkLocalize("WORLD_SELECT_003");
            return;
        }


        // 開始確認画面
        if( this.state == State.Unlock )
        {
            // 他のワールドが整地中
            if(this.worldSelect.TownInfo.now_sizeup_pos != 0)
            {
                // Only one world can be cleared at a time, so any non-zero now_sizeup_pos blocks a
                // new start.
                SoundPlayer.PlaySE( SoundPlayer.SE.SE_002 );
                Talrora.PopUpWindowFactory.CreateOkLocalize("WORLD_SELECT_002");
                return;
            }

            // チケットが足りない
            if(this.itemInfo.payment > 0 &&
                GameDataManager.PlayerInfo.total_ticket < this.itemInfo.payment)
            {
                SoundPlayer.PlaySE( SoundPlayer.SE.SE_002 );
                Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_005");
                return;
            }
            if(this.itemInfo.price > 0 && GameDataManager.PlayerInfo.money < this.itemInfo.price)
            {
                SoundPlayer.PlaySE( SoundPlayer.SE.SE_002 );
                Talrora.PopUpWindowFactory.CreateOkLocalize("FRIENDTOWN_006");
                return;
            }

            SoundPlayer.PlaySE( SoundPlayer.SE.SE_005);

            // The localized name key uses the world number in three digits; for example, world 2
            // reads WORLD_NAME_002.
            PopUpWindowFactory.CreateYesNo(string.Format(Localization.instance.Get("WORLD_SELECT_000"), Localization.instance.Get("WORLD_NAME_"+this.world.ToString("D3"))),
                () =>
                {
                    // 整地開始
                    this.worldSelect.TownInfo.now_sizeup_pos = (short)this.world;
                    // Start and end times come from server time plus set_time, so the progress bar
                    // and Lifecycle begin counting down at once, before any reply.
                    this.worldSelect.TownInfo.sizeup_start_time = (int)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
                    this.worldSelect.TownInfo.sizeup_end_time = this.worldSelect.TownInfo.sizeup_start_time + this.itemInfo.set_time;

                    ReqApiBase req = null;

                    //支払いデータ確定
                    if(this.itemInfo.payment > 0)
                    {
                        ReqPaymentSizeupTown _req = TalroraNetCommand.REQ_PAYMENT_SIZEUP_TOWN.ToRequest() as ReqPaymentSizeupTown;
                        _req.size_flag = (uint)this.world;
                        _req.time = (uint)this.worldSelect.TownInfo.sizeup_start_time;
                        req = _req;

                        // The balance is reduced locally as the request is sent, and the request's
                        // callback is null, so its result is not checked here.
                        GameDataManager.AddTicket(-this.itemInfo.payment);
                    }
                    else
                    {
                        ReqBuySizeupTown _req = TalroraNetCommand.REQ_BUY_SIZEUP_TOWN.ToRequest() as ReqBuySizeupTown;
                        _req.size_flag = (uint)this.world;
                        _req.time = (uint)this.worldSelect.TownInfo.sizeup_start_time;
                        req = _req;

                        GameDataManager.AddMoney(-this.itemInfo.price);
                    }

                    req.Connect(null, 1000);
                },
                () =>
                {
                }
                );
            return;
        }

        // 整地中は何もしない
        if(this.state == State.Search)
        {
            return;
        }


        // In PutObject mode the put-menu flag is set, and the same flag tells OnSelectItem to skip
        // the airship.
        MainMenuController.goPutMenu = ( this.worldSelect.mode == WorldSelect.Mode.PutObject );

        WorldSelect.OnSelectItem( this.world, MainMenuController.goPutMenu);
    }

    //============================================================================================================
    //! @name ステータス関連
    //============================================================================================================

    // 整地状態の取得
    State GetState()
    {
        // Every world counts as released in the friend-town scene, since WorldSelect creates items
        // there only for released worlds.
        if(Application.loadedLevelName == "Scene_FriendTown")
        {
            return State.Release;
        }

        if(this.worldSelect.WorldReleseCheck(this.world)) { return State.Release; }

        // 現在整地中だったらSearch固定
        if(this.worldSelect.TownInfo.now_sizeup_pos == this.world) { return State.Search; }

        // 解放条件が飛び石の場合があるので、一応チェック
        if( this.worldSelect.TownInfo.level >= this.itemInfo.unlock_lv) { return State.Unlock; }

        return State.Lock;
    }

    public float GetTimeRate()
    {
        float end  = this.worldSelect.TownInfo.sizeup_end_time - this.worldSelect.TownInfo.sizeup_start_time;
        // Example: start 1000, end 1600 and server time 1300 give 300/600 = 0.5; before the start
        // or after the end, the rate is clamped to 0 or 1.
        float now  = (long)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime() - this.worldSelect.TownInfo.sizeup_start_time;
        float rate = now / end;

        if(rate > 1.0f)   { rate = 1.0f; }
        if(rate < 0.0f) { rate = 0.0f; }

        return rate;
    }

    //! @brief 整地の残り時間
    public int GetTimeLeft()
    {
        // Clamped at zero, so Lifecycle treats any end time that has passed as done.
        int left = this.worldSelect.TownInfo.sizeup_end_time - (int)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
        if(left < 0) { left = 0; }

        return left;
    }

    //! @brief 時間の文字変換
    public string TimeToString(int time)
    {
        // Parts that are zero are left out: 3725 gives 01H02M05S and 3600 gives 01H.
        int hour  = (time / (60*60));
        int min   = ((time % (60*60)) / 60);
        int sec   = ((time % (60*60)) % 60);
        string ret = "";

        if(hour != 0) { ret += hour.ToString("D2") + "H"; }
        if(min != 0) { ret += min.ToString("D2") + "M"; }
        if(sec != 0) { ret += sec.ToString("D2") + "S"; }

        return ret;
    }

    //============================================================================================================
    //! @name 解放要求
    //============================================================================================================

    void Completion(System.Action<bool, TalroraNetResponse> callback)
    {
        ReqEndSizeupTown req = TalroraNetCommand.REQ_END_SIZEUP_TOWN.ToRequest() as ReqEndSizeupTown;
        req.size_flag = (uint)this.world;
        req.time = (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
        // The effect and sound start as the request is sent, not when it answers.
        req.Connect(callback, 1000);

        GameObject obj = Instantiate(this.effectPrefab) as GameObject;
        obj.transform.parent = this.transform;
        obj.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
        // The effect is parented to this icon, so it is destroyed along with it.
        obj.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

        SoundPlayer.PlaySE( SoundPlayer.SE.SE_009 );
    }
}
