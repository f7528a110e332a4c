/*
 * Shows the login bonus window using static values set before it is created. Start fills the three
 * message labels and hides the window by scaling it to zero. One frame later, Create restores the
 * window and lays out the icon and money label side by side. OnDecide returns to the main menu and
 * destroys the window.
 */
using UnityEngine;
using System.Collections;

public class LoginBonus : MonoBehaviour
{
    /// <summary>
    /// Read only in Start, so these must be assigned before the window is created.
    /// </summary>
    public static int loginCount;
    public static int getMoney;
    public static int getTicket;


    void Start()
    {
	    var label   = transform.Find("Wnd/Sprite_Message/Message001").GetComponent<UISysFontLabel>();
		// Example: loginCount 13 gives 3, so the money message shows 7; loginCount 20 gives 0,
		// which shows 10.
		int iLoginCount = loginCount % 10;
		if (getTicket != 0) {	// チケットをもらえる場合
			label.Text = string.Format(Localization.instance.Get("LOGIN_004"));
		} else {	// お金
            label.Text = string.Format(Localization.instance.Get("LOGIN_001"), iLoginCount == 10 ? 10 : 10 - iLoginCount);
		}
		label = transform.Find("Wnd/Sprite_Message/Message002").GetComponent<UISysFontLabel>();
        label.Text = string.Format(Localization.instance.Get("LOGIN_002"), loginCount);
        label = transform.Find("Wnd/Sprite_Message/Message003").GetComponent<UISysFontLabel>();
        label.Text = string.Format(Localization.instance.Get("LOGIN_003"), getMoney);
        transform.Find("Wnd").localScale = Vector3.zero;
        StartCoroutine(Create());
    }

    /// <summary>
    /// 生成
    /// </summary>
    IEnumerator Create()
    {
        yield return null;
        transform.Find("Wnd").localScale = Vector3.one;
        //位置調整
        GameObject icon000 = transform.Find("Wnd/Sprite_Message/Sprite (icon000)").gameObject;
        GameObject login000 = transform.Find("Wnd/Sprite_Message/Message003").gameObject;

		// Centers the icon and label as one row around 0, using localScale.x as width. With icon
		// 40 and label 200, the icon lands at -100 and the label at 20, spanning -120 to 120.
		float offsetX = -(icon000.transform.localScale.x + login000.transform.localScale.x) * 0.5f;
		offsetX += icon000.transform.localScale.x * 0.5f;
		icon000.transform.localPosition = new Vector3(offsetX, -48, 0);
		offsetX += icon000.transform.localScale.x * 0.5f;
		offsetX += login000.transform.localScale.x * 0.5f;
		login000.transform.localPosition = new Vector3(offsetX, -48, 0);
		offsetX += login000.transform.localScale.x * 0.5f;
    }

    void OnDecide()
    {
        MainMenuController.ReturnMainMenu();
        GameObject.Destroy(gameObject);
    }
}
