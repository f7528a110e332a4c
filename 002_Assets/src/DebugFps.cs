/*
 * Keeps an FPS label at the top-left corner across scene loads, refreshing it roughly once a
 * second with the frame count and the managed heap size.
 */
using UnityEngine;
using System.Diagnostics;
using System.Text;

[AddComponentMenu("Scripts/Debug/FPS")]
public class DebugFps : MonoBehaviour
{
    private UISysFontLabel label;
    private float t;
    private int count;

    void Awake()
    {
        DontDestroyOnLoad(this);
        label = gameObject.AddComponent<UISysFontLabel>();
        label.FontSize = 20;
        label.Alignment = SysFont.Alignment.Left;
        label.pivot = UIWidget.Pivot.TopLeft;
        label.color = Color.black;
        gameObject.transform.localPosition = new Vector3(-MCCameraResizer2D.ScreenSize.x / 2, MCCameraResizer2D.ScreenSize.y / 2, -9);
    }

    void Update()
    {
        t += Time.deltaTime;
        count++;
        // t is reset to 0 rather than reduced by 1, so each window lasts at least one second and
        // count holds the frames in that window.
        if (t >= 1.0f)
        {
            SetText();
            t = 0f;
            count = 0;
        }
    }

    private void SetText()
    {
        StringBuilder builder = new StringBuilder();
        System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
        // GC管理下のメモリ使用量の取得
        long gctm = System.GC.GetTotalMemory(false);
        builder.Append("Fps:" + count + "\n");
        // Example: 2,500,000 bytes shows as GC Total:2M/2441K/2500000Byte, with each part using
        // integer division.
        builder.Append("GC Total:" + (gctm / 1024 / 1024) + "M" +
                       "/" + (gctm / 1024) + "K" + "/" + gctm + "Byte" + "\n");
        label.Text = builder.ToString();
    }
}
