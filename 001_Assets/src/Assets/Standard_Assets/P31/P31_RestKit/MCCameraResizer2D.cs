/*
 * Fits a 2D camera to a virtual screen 640 units high and letterboxes or pillarboxes it to keep
 * its aspect ratio. Awake, which also runs in the editor, recomputes the virtual width from the
 * device aspect clamped between 3:2 and 16:9. It then sets the orthographic size and position, and
 * shrinks the viewport rect when the device aspect falls outside that range. In play mode it can
 * also add a background camera that fills the uncovered bars with black.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class MCCameraResizer2D : MonoBehaviour
{
	//----------------------------------------------------------------------------
	// public member ..
	//----------------------------------------------------------------------------
    public Vector2 m_screenSize = new Vector2(960.0f, 640.0f);
    public bool IsOrthographic = true;
    public bool IsCreateBackCamera = true;
    public bool IsSetPos = true;


    /// <summary>
    /// Copy of the last computed virtual size that other code can read. Each instance that resizes
    /// overwrites it.
    /// </summary>
    public static Vector2 ScreenSize { get; private set; }

    //----------------------------------------------------------------------------
    // implement
    //----------------------------------------------------------------------------

    private void Awake()
    {
        ResizeMainCamera();

        if (IsCreateBackCamera)
            CreateBackgroundCamera();
    }


	//----------------------------------------------------------------------------
	// user method ..
	//----------------------------------------------------------------------------
    public void ResizeMainCamera()
    {
        var camera = this.camera;
        var k1 = (float)Screen.width / (float)Screen.height;
        // 3:2 と 16:9 の間にあるようにしてみる・
        k1 = Mathf.Clamp(k1, 1.5f, 16f / 9f);

        // 自動的にm_screenSizeを作り直す
        m_screenSize = new Vector2(k1 * 640, 640);
        ScreenSize = m_screenSize;

        if (IsOrthographic)
        {
            camera.orthographic = true;
            if (IsSetPos)
                camera.transform.position = new Vector3(m_screenSize.x / 2, -1 * m_screenSize.y / 2, camera.transform.position.z);
            camera.orthographicSize = m_screenSize.y / 2;
        }


        var screenRatio = ((float)Screen.width) / ((float)Screen.height);
        var gameRatio = m_screenSize.x / m_screenSize.y;
        var resize = screenRatio / gameRatio;
        
        var rect = new Rect();
        
        // Example: a 4:3 screen clamps to 1.5, so resize is about 0.889 and the rect is 0.889 high
        // starting at y 0.056, with bars above and below. A 2:1 screen gives resize 1.125, so the
        // rect is 0.889 wide starting at x 0.056. Inside the clamp range resize is 1 and the rect
        // fills the screen.
        if (resize < 1)
        {
            rect.x = 0;
            rect.y = (1f - resize) / 2f;
            rect.width = 1;
            rect.height = (resize);
        }
        else
        {
            var r = 1 / resize;
            rect.x = (1 - r) / 2f;
            rect.y = 0;
            rect.width = r;
            rect.height = 1;
        }
        
        camera.rect = rect;
    }

    void CreateBackgroundCamera()
    {
        if (!Application.isPlaying) return;
        if (GameObject.Find("BGCamera") != null) return;
        var c = new GameObject("BGCamera", typeof(Camera)).camera;
        c.orthographic = true;
        c.orthographicSize = m_screenSize.y / 2;
        // The lowest depth makes this camera draw first. With an empty culling mask it only clears
        // to black, which shows in the bars the main camera leaves uncovered.
        c.depth = float.MinValue;
        c.clearFlags = CameraClearFlags.SolidColor;
        c.backgroundColor = Color.black;
        c.cullingMask = 0;
        c.transform.parent = transform;
        c.transform.localPosition = Vector3.zero;
    }
}
