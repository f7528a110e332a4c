using UnityEngine;
/// <summary>
/// ローカライズヘルパー
/// </summary>
public static class LocalizationHelper
{
    /// <summary>
    /// ゲーム内に設定されたローカライズ言語を指定
    /// </summary>
    public static void SetDeviceLanguage() {
        // The enum name becomes the language key, so it must match Localization's language names.
        Localization.instance.currentLanguage = NCLanguageHelper.GetCurrentLanguage().ToString();
    }
}
