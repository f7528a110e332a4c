/*
 * A one-button popup component. Awake routes the button's message to DidTap; Start saves
 * UICamera.allowInput and forces it on; DidTap restores it, runs the callback and destroys the
 * window. If an animation object is assigned, Update restores input and destroys the window once
 * that animation stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpWindowOk : MonoBehaviour
{
    public UIButtonMessage  ButtonMessage;
    public UISysFontLabel   Message;
    public GameObject Kitty_Anime;
    public  System.Action DidTapButtonDelegate;
    public bool bForceNormalFont;

    private bool bSaveAllowInput;

    public void Awake()
    {
        ButtonMessage.target = gameObject;
        ButtonMessage.functionName = "DidTap";
    }

    void DidTap()
    {
        // Clearing the function name keeps a second tap from reaching DidTap before Object.Destroy
        // takes effect at the end of the frame.
        ButtonMessage.functionName = null;
        UICamera.allowInput = bSaveAllowInput;

        if (DidTapButtonDelegate != null)
        {
            DidTapButtonDelegate();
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
    void Update()
    {
        if(Kitty_Anime!= null && !Kitty_Anime.animation.isPlaying)
        {
            StartCoroutine(PopStop());
            UICamera.allowInput = bSaveAllowInput;
            Object.DestroyObject(gameObject);
        }
    }
    IEnumerator PopStop()
    {
        yield return new WaitForSeconds(0.5f);
    }
}
