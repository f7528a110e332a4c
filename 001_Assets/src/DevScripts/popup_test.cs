/*
 * Test handlers for UI buttons, each opening one of the factory's three popup kinds (OK, yes/no,
 * two custom buttons) and logging which button was tapped.
 */
using UnityEngine;
using Talrora;

public class PopUpWindowTest : MonoBehaviour
{
    public void OnPressOk()
    {
        PopUpWindowFactory.CreateOk(
            "popup ok window test.",
            delegate()
            {
                Debug.Log("tapped ok button.");
            }
        );
    }

    public void OnPressYesNo()
    {
        PopUpWindowFactory.CreateYesNo(
            "popup yes/no window test.",
            delegate()
            {
                Debug.Log("tapped yes button.");
            },
            delegate()
            {
                Debug.Log("tapped no button.");
            }
        );
    }

    public void OnPress2Buttons()
    {
        // The two strings become the button labels. The factory wraps each callback so that its
        // open-popup count drops after the callback runs.
        PopUpWindowFactory.Create2Buttons(
            "popup 2 buttons window test.",
            "hoge0",
            delegate()
            {
                Debug.Log("tapped no0 button.");
            },
            "hoge1",
            delegate()
            {
                Debug.Log("tapped no1 button.");
            }
        );
    }
}
