/*
 * Shows a one-button popup saying an item was received. Init stores the item id and count before
 * Start runs. Start fills in the localized message and icon and turns input back on. OnClickOk
 * turns input off and destroys the popup.
 */
using UnityEngine;
using Talrora;


/// <summary>
/// アイテムを貰う時のポップアップ
/// </summary>
public class Match3_PresentItemDialog : MonoBehaviour
{
    /// <summary>
    /// ラベル文字列
    /// </summary>
    public UISysFontLabel labelMessage;

    /// <summary>
    /// アイコンスプライト
    /// </summary>
    public UISprite spriteIcon;

    private uint item_template_id;
    private int count;

    private void Awake()
    {
        // The added collider is sized to MCCameraResizer2D.ScreenSize with zero depth, so clicks
        // anywhere in that screen area hit this object.
        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0);
    }

    public void Init(uint _item_template_id,int _count)
    {
        item_template_id = _item_template_id;
        count = _count;
    }

    /// <summary>
    /// Runs after Init has stored the id and count. Ids other than the four help items get their
    /// icon hidden, but the message still names the item through its hex-based localization key.
    /// </summary>
    void Start()
    {
        //文章表示
        labelMessage.Text = string.Format(Localization.instance.Get("MATCH3_026"), Localization.instance.Get("ITEM_NAME_" + item_template_id.ToString("X8")), count);

        //アイコン
        if (item_template_id == Match3.Define.HelpItemId_Hint)
        {
            spriteIcon.spriteName = "Button_Hint_01";
        }
        else if (item_template_id == Match3.Define.HelpItemId_RandomVanish)
        {
            spriteIcon.spriteName = "09_Vanish";
        }
        else if (item_template_id == Match3.Define.HelpItemId_Shuffle)
        {
            spriteIcon.spriteName = "08_Shuffle";
        }
        else if (item_template_id == Match3.Define.HelpItemId_TimeAdd)
        {
            spriteIcon.spriteName = "07_Timer";
        }
        else
        {
            //アイテム以外
            spriteIcon.enabled = false;
        }

        //入力許可
        UICamera.allowInput = true;
    }

    /// <summary>
    /// okボタンを押した時の処理
    /// </summary>
    void OnClickOk()
    {
        //入力禁止
        UICamera.allowInput = false;

        //消去
        GameObject.Destroy(gameObject);
    }
}
