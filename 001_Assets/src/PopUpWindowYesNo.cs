/*
 * A two-button popup component that works like the one-button window. Awake routes each button's
 * message to its own handler, and Start saves UICamera.allowInput and forces it on. Either handler
 * restores the flag, runs its callback and destroys the window. The factory's seed builder fills
 * in Sprite.
 */
using UnityEngine;

public class PopUpWindowYesNo : MonoBehaviour
{
    public UIButtonMessage  YesButtonMessage;
    public UIButtonMessage  NoButtonMessage;
    public UISysFontLabel   Message;
	public UISprite 		Sprite;
    public System.Action DidTapYesButtonDelegate;
    public System.Action DidTapNoButtonDelegate;
    public bool bForceNormalFont;

    private bool bSaveAllowInput;

    public void Awake()
    {
        YesButtonMessage.target = gameObject;
        YesButtonMessage.functionName = "DidTapYes";
        NoButtonMessage.target = gameObject;
        NoButtonMessage.functionName = "DidTapNo";
    }

    void DidTapYes()
    {
        // Both buttons are cleared, not just the tapped one, so the other cannot fire during the
        // frame before Object.Destroy takes effect.
        YesButtonMessage.functionName = null;
        NoButtonMessage.functionName = null;
        UICamera.allowInput = bSaveAllowInput;

        if (DidTapYesButtonDelegate != null)
        {
            DidTapYesButtonDelegate();
        }

        Object.Destroy(gameObject);
    }

    void DidTapNo()
    {
        YesButtonMessage.functionName = null;
        NoButtonMessage.functionName = null;
        UICamera.allowInput = bSaveAllowInput;

        if (DidTapNoButtonDelegate != null)
        {
            DidTapNoButtonDelegate();
        }

        Object.Destroy(gameObject);
    }

    void Start()
    {
        bSaveAllowInput = UICamera.allowInput;
        UICamera.allowInput = true;

        if (bForceNormalFont && Message != null)
        {
            Message.FontName = string.Empty;
        }
    }
}
