/*
 * Shows the main-menu banner page in a native web view sized from screen margins, and routes the
 * messages the page sends back. Messages are first matched exactly (close, gacha, news, market,
 * login bonus, quest, present, reward), then by substring. URLs open a PopUpWebView while this
 * view is disabled, ItemID messages set the menu's item and open the market, and banner or popup
 * tags are logged to analytics. Most actions are forwarded with SendMessage to the Menus, market
 * prefab or cockpit objects. During the tutorial the object deactivates itself in Awake, and
 * Update keeps the view hidden while the tutorial runs, the notification setting is off, or the
 * cockpit is hidden.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class BannerManager : MonoBehaviour
{
    private WebViewObject webViewObject;

    public float margin_left;
    public float margin_right;
    public float margin_top;
    public float margin_bottom;

    public Cockpit mCockpit;
    public GameObject cockpitGo;
    private GameObject marketGo;
    public GameObject mMenus;
    public MainMenuController mainMenus;

    private bool bEnd;

    /// <summary>
    /// When the tutorial flag is set, the object is deactivated and webViewObject is never created.
    /// </summary>
    void Awake()
    {
        if (TutorialCompletion.PlayFlag())
        {
            gameObject.SetActive(false);
            return;
        }
        // The WebViewObject lives on its own new GameObject; Start later parents it under
        // cockpitGo.
        webViewObject = (new GameObject("WebViewObject").AddComponent<WebViewObject>());
    }

    void OnEnable()
    {
        webViewObject.SetVisibility(true);
    }

    void Start()
    {
        // チュートリアル中は処理しない
        if (TutorialCompletion.PlayFlag())
        {
            webViewObject.SetVisibility(false);
            return;
        }

        // Menus is found by name, and its MainMenuController's marketPrefab becomes the target for
        // the login-bonus message. These replace any values assigned in the editor.
        mMenus = GameObject.Find("Menus");
        mainMenus = mMenus.GetComponent<MainMenuController>();
        marketGo = mainMenus.marketPrefab;

        // The first argument is a localized connection-error string. The callback receives every
        // message the page sends through the bridge installed further down.
        webViewObject.Init(Localization.instance.Get("CONNECTION_ERROR_000"), string.Empty,
                           (msg) =>
        {
            MeldavelMC.Unity.MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
            switch (msg)
            {
            case "WebViewClose":
                MeldavelMC.Unity.MCDebug.Log("push webview close button");
                // Destroys the WebViewObject component, then, if a Fade instance exists, fades out
                // over 0.5 s and loads the main scene.
                Destroy(webViewObject);
                if (Fade.SharedInstance != null)
                {
                    Fade.SharedInstance.Out(0.5f, () => {
                            TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
                        });
                }
                break;

            case "BannerGacha":
                OnClickBannerGacha();
                break;

            case "BannerNews":
                OnClickBannerNews();
                break;

            case "BannerMarketItem":
                OnClickBannerMarketItem();
                break;

                case "BannerMarketTicket":
                OnClickBannerMarketTicket();
                break;

                case "BannerLoginBonus":
                OnClickBannerLoginBonus();
                break;

                case "BannerQuest":
                OnClickBannerQuest();
                break;

                case "BannerPresent":
                OnClickBannerPresent();
                break;

                case "BannerReward":
                OnClickBannerReward();
                break;

                default:
                // Order matters: a message containing http is handled as a URL even if it also
                // contains ItemID, banner or popup.
                if (msg.Contains("http"))
                {
                    UICamera.allowInput = false;
                    PopUpWebView popupWebView = (new GameObject("PopUpWebView").AddComponent<PopUpWebView>());
                    // The banner view is disabled while the popup is open; PopUpWebView re-enables
                    // it and turns input back on when it closes.
                    webViewObject.enabled = false; //親のWebViewの入力を受け付けないようにする
                    popupWebView.Init(msg, webViewObject);
                }
                else if (msg.Contains("ItemID"))
                {
                    // Example: the message ItemID:123 stores 123 in bannerItemID before
                    // GoBannerMarket is sent.
                    mainMenus.bannerItemID = msg.Replace("ItemID:", string.Empty);
                    OnClickBannarMarketItemGo();
                }
                else if (msg.Contains("banner") || msg.Contains("popup"))
                {
                    OnClickBanners(msg);
                }
                break;
            }

        });

        // The page path includes the client version and picks either the Japanese page or the
        // English page from the current language.
        webViewObject.LoadURL("https://info.banner-host.example/" +
                              Talrora.ClientVersion.CurrentVersion + "/ios/banner/" +
                              (NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese ? "banner.html" : "banner_eng.html"));

        webViewObject.SetVisibility(true);
        // Unlike PopUpWebView, the plugin's button stays hidden; the page closes itself by sending
        // WebViewClose instead.
        webViewObject.SetVisibilityButton(false);

        // Margins are computed in NGUI world units, where the screen spans ±ScreenSize/2 around
        // the origin, and then converted to pixels with WorldToScreenPoint.
        UICamera nguiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("Default"));
        if (nguiCamera != null)
        {
            Camera cam = nguiCamera.cachedCamera;
            if (cam != null)
            {
                Vector3 p1, p2;
                // On an iPhone 6 Plus, the left edge moves a further 150 world units right and p2
                // moves 150 units down.
                if (iPhoneSettings.generation.ToString().IndexOf("iPhone6Plus") != -1)
                {
                    p1 = cam.WorldToScreenPoint(
                        new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left + 150f,
                                    -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top, 0));
                    p2 = cam.WorldToScreenPoint(
                        new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right,
                                    MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom - 150f, 0));
                }
                else
                {
                    p1 = cam.WorldToScreenPoint(
                        new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left,
                                    -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top, 0));
                    p2 = cam.WorldToScreenPoint(
                        new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right,
                                    MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom, 0));
                }
                // The bottom margin is not taken from margin_bottom: the view's height is its
                // width times 20/67. Example: p1 = (40, 100) and p2.x = 710 give a width of 670
                // and a height of 200, so the bottom margin is Screen.height − 300.
                webViewObject.SetMargins((int)p1.x, (int)p1.y,
                                         (int)(Screen.width - p2.x), (int)(Screen.height - ((p2.x - p1.x) * 20f / 67f + p1.y)));
            }
        }

        switch (Application.platform)
        {
        case (RuntimePlatform.OSXEditor):
        case (RuntimePlatform.OSXPlayer):
        case (RuntimePlatform.IPhonePlayer):
            // On macOS and iOS this installs window.Unity.call, which passes each message as a
            // unity: URL through a temporary iframe that is removed straight away.
            webViewObject.EvaluateJS(@"window.addEventListener('load', function() {" +
                                     @"    window.Unity = {" +
                                     @"        call:function(msg) {" +
                                     @"            var iframe = document.createElement('IFRAME');" +
                                     @"            iframe.setAttribute('src', 'unity:' + msg);" +
                                     @"            document.documentElement.appendChild(iframe);" +
                                     @"            iframe.parentNode.removeChild(iframe);" +
                                     @"            iframe = null;" +
                                     @"        }" +
                                     @"    }" +
                                     @"}, false);");
            break;
        }

        // Parenting under cockpitGo means the web view object is destroyed together with the
        // cockpit object.
        webViewObject.transform.parent = cockpitGo.transform;
        UICamera.allowInput = true;
        mCockpit = GameObject.Find("Cockpit").GetComponent<Cockpit>();
    }
    /// <summary>
    /// Update can only hide the view; it is shown again through OnEnable or BackToOtherScene.
    /// </summary>
    void Update()
    {
        // チュートリアル中は処理しない
        // 通知で表示の有無決める
        if (TutorialCompletion.PlayFlag() ||
            Localization.instance.Get("NOTIFICATION_008").Equals("ON") == false)
        {
            webViewObject.SetVisibility(false);
            return;
        }

        // Also hidden whenever the cockpit reports bHide.
        if (mCockpit.bHide)
        {
            webViewObject.SetVisibility(false);
        }
    }

    void OnDisable()
    {
        webViewObject.SetVisibility(false);
    }

    private void GoToOtherScene()
    {
        webViewObject.SetVisibility(false);
    }

    private void BackToOtherScene()
    {
        webViewObject.SetVisibility(true);
    }

    /// <summary>
    /// Webバナーガチャボタン
    /// </summary>
    private void OnClickBannerGacha()
    {
        //ガチャシーンへ
        UICamera.allowInput = false;
        // Input stays off through the 0.5 s fade before Scene_Gacha is pushed; this method does
        // not turn it back on.
        Fade.SharedInstance.Out(0.5f, () => {
                TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Gacha");
            });
    }
    /// <summary>
    /// Webバナーニュースボタン
    /// </summary>
    private void OnClickBannerNews()
    {
        //ニュースシーンへ
        TalroraApp.SharedInstance.SceneManager.PushScene("Scene_News");
    }

    /// <summary>
    /// Webバナーログインボーナスボタン
    /// </summary>
    private void OnClickBannerLoginBonus()
    {
        // SendMessage requires a method with this name on the market prefab object; otherwise
        // Unity logs an error.
        marketGo.SendMessage("OnClickLoginStamp");
    }

    /// <summary>
    /// Webバナーマーケットアイテムボタン
    /// </summary>
    private void OnClickBannerMarketItem()
    {
        // メインメニューへ通知を送る
        mMenus.SendMessage("OnClickMarketBanner");
    }

    /// <summary>
    /// Webバナーマーケットチケットボタン
    /// </summary>
    private void OnClickBannerMarketTicket()
    {
        cockpitGo.SendMessage("OnClickAddTicket");
    }

    /// <summary>
    /// Webバナークエストボタン
    /// </summary>
    private void OnClickBannerQuest()
    {
        mMenus.SendMessage("OnClickQuestBanner");
    }

    /// <summary>
    /// Webバナープレゼントボタン
    /// </summary>
    private void OnClickBannerPresent()
    {
        mMenus.SendMessage("OnClickPresentBanner");
    }

    /// <summary>
    /// Webバナー特定アイテムへの動線ボタン
    /// </summary>
    private void OnClickBannarMarketItemGo()
    {
        mMenus.SendMessage("GoBannerMarket");
    }

    /// <summary>
    /// Webバナーグーグルアナリティクス
    /// </summary>
    private void OnClickBanners(string msg)
    {
        // Events are logged only when an analytics instance exists and the tutorial is over, with
        // the raw message as the event label.
        if (GoogleAnalytics.instance && !TutorialCompletion.PlayFlag())
        {
            GoogleAnalytics.instance.LogEvent("Cockpit", msg);
        }
    }

    /// <summary>
    /// Webバナーたっぷ広告ボタン
    /// </summary>
    private void OnClickBannerReward()
    {
        // Input stays off until the server replies. TapRewardReturn turns it back on 1 s after the
        // reply, whether the request succeeded or failed.
        UICamera.allowInput = false;
        Talrora.Net.TalroraNetCommand.REQ_ADD_REWARD_CHECK_COUNT.ToRequest().Connect((IsError, res) =>
        {
            StartCoroutine(TapRewardReturn());
            if (IsError)
                return;

            // タップジョイが有効ならオファーを表示する
            if (Talrora.ClientDefine.IsUseTapjoy && TapjoyPlugin.IsEnable)
            {
				// Tapjoy receives the player id before its offers are shown. Without Tapjoy,
				// Japanese players are sent to the reward-ads scene, and other players get no
				// further action.
				TapjoyPlugin.SetUserID(Talrora.GameDataManager.PlayerInfo.player_id.ToString());
                TapjoyPlugin.ShowOffers();
            }
            else if (NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese)
            {
                UICamera.allowInput = false;
                Fade.SharedInstance.Out(0.5f, () => {
                        TalroraApp.SharedInstance.SceneManager.PushScene("Scene_RewardAds");
                    });
            }

        }, 1000);
    }
    IEnumerator TapRewardReturn()
    {
        yield return new WaitForSeconds(1.0f);
        UICamera.allowInput = true;
    }
}
