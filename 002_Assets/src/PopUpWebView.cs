/*
 * Opens a URL in a second web view laid over the banner, inset 50 world units left and right and
 * 40 top and bottom. Init must be called after the component is added, because Awake creates the
 * WebViewObject on the same GameObject. A WebViewClose message destroys the popup, re-enables the
 * parent web view and turns UI input back on. Any other message containing http is opened with
 * Application.OpenURL.
 */
using UnityEngine;

/// <summary>
/// バナーから開くポップアップのWebView
/// </summary>
internal class PopUpWebView : MonoBehaviour
{
    private WebViewObject webViewObject;

    private float margin_left   = 50f;
    private float margin_right  = 50f;
    private float margin_top    = 40f;
    private float margin_bottom = 40f;

    void Awake()
    {
        // Added to this same GameObject, so destroying gameObject on close removes the view as
        // well.
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.name = name + " WebViewObject";
    }

    /// <summary>
    /// 指定のURLを開く
    /// </summary>
    /// <param name="url">開くURL</param>
    /// <param name="parentWebView">呼び出し元のWebView</param>
    public void Init(string url, WebViewObject parentWebView)
    {
        webViewObject.Init(Localization.instance.Get("CONNECTION_ERROR_000"), string.Empty,
                           (msg) =>
        {
            MeldavelMC.Unity.MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
            switch (msg)
            {
            case "WebViewClose":
                MeldavelMC.Unity.MCDebug.Log("push webview close button");
                // Destroy takes effect at the end of the frame, so the statements after it still
                // run.
                Destroy(webViewObject);
                Destroy(gameObject);
                parentWebView.enabled = true; //親のWebViewの入力を戻す
                UICamera.allowInput = true;
                break;

            default:
                if (msg.Contains("http"))
                {
                    Application.OpenURL(msg);
                }
                break;
            }
        });

        UICamera nguiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("Default"));
        if (nguiCamera != null)
        {
            Camera cam = nguiCamera.cachedCamera;
            if (cam != null)
            {
                var p1 = cam.WorldToScreenPoint(
                    new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f + margin_left,
                                -MCCameraResizer2D.ScreenSize.y * 0.5f + margin_top, 0));
                var p2 = cam.WorldToScreenPoint(
                    new Vector3(MCCameraResizer2D.ScreenSize.x * 0.5f - margin_right,
                                MCCameraResizer2D.ScreenSize.y * 0.5f - margin_bottom, 0));
                // Unlike the banner, the bottom margin comes directly from p2.y instead of from an
                // aspect ratio.
                webViewObject.SetMargins((int)p1.x, (int)p1.y,
                                         (int)(Screen.width - p2.x), (int)(Screen.height - p2.y));
            }
        }

        webViewObject.LoadURL(url);
        webViewObject.SetVisibility(true);
        // The plugin's button is shown here, while the banner keeps its own hidden.
        webViewObject.SetVisibilityButton(true);

        switch (Application.platform)
        {
        case (RuntimePlatform.OSXEditor):
        case (RuntimePlatform.OSXPlayer):
        case (RuntimePlatform.IPhonePlayer):
            // Same bridge as the banner, so the page's messages reach the callback above.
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
    }
}
