using UnityEngine;

/// <summary>
/// 入力の変更
/// </summary>
public class ChangeInput : MonoBehaviour {

    /// <summary>
    /// 入力を有効にする
    /// </summary>
    void EnableInput()
    {
        // Sets NGUI's global input flag, which affects every UICamera at once.
        UICamera.allowInput = true;
    }

    /// <summary>
    /// 入力を無効にする
    /// </summary>
    void DisableInput()
    {
        UICamera.allowInput = false;
    }
}
