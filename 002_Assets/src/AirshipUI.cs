/*
 * Adds a screen-sized box collider so that a press anywhere on this object calls Airship.OnSkip;
 * OnSkip's own guard ignores repeated presses.
 */
using UnityEngine;

/// <summary>
/// 飛行船のスキップ
/// </summary>
public class AirshipUI : MonoBehaviour
{
    //============================
    //初期化
    //============================
    private void Awake()
    {
        var bc = gameObject.AddComponent<BoxCollider>();
        bc.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0);
    }
    //============================
    //スキップ
    //============================
    private void OnPress(bool bFlag)
    {
        Airship.OnSkip();
    }
}
