/*
 * Row that shows text given to Init and runs a callback when tapped; Init must come before Start,
 * which applies the text.
 */
using System;
using UnityEngine;
using Talrora;

public class PresentGetItemSp : MonoBehaviour
{
    public UISysFontLabel labelMessage;

    private System.Action onSelectedCallback;
    private string text;

    public void Init(string _text, System.Action callback)
    {
        text = _text;
        onSelectedCallback = callback;
    }

    private void Start()
    {
        labelMessage.Text = text;
    }

    /// <summary>
    /// アイテムクリック
    /// </summary>
    private void OnClickItem()
    {
        if (onSelectedCallback != null)
        {
            onSelectedCallback();
        }
    }
}
