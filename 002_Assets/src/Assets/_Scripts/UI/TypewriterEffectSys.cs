/*
 * Reveals a label's text one character at a time, at up to charsPerSecond. SetText clears the
 * label and stores the full text. Update then appends the next character whenever the timer
 * allows, using the label's current length as the position in the stored text. EndText shows the
 * rest at once. If SetText has not been called before Start, the label's own starting text is
 * typed out.
 */
using UnityEngine;

/// <summary>
/// タイプライター風に文字を一行ずつ表示する
/// </summary>
[RequireComponent(typeof(UISysFontLabel))]
[AddComponentMenu("NGUI/Examples/Typewriter EffectSys")]
public class TypewriterEffectSys : MonoBehaviour
{
    /// <summary>
    /// １秒あたりに表示する文字数
    /// </summary>
    public int charsPerSecond = 40;

    UISysFontLabel sysLabel;       // UILabelの元
    string        popText;         // 表示する文字列
    float         nextTimer = 0f;  // 次の文字を表示する時間

    //===================================================================================
    // プロパティ
    //===================================================================================
    
    /// <summary>
    /// 実行中であるか
    /// </summary>
    public bool isPlaying { get; private set; }

    //===================================================================================
    // 動作関数
    //===================================================================================

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        isPlaying = false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        sysLabel = gameObject.GetComponent<UISysFontLabel>();

        if (!isPlaying)
        {
            SetText(sysLabel.Text);
        }
    }

    /// <summary>
    /// 毎フレーム実行される
    /// </summary>
    void Update()
    {
        if (!isPlaying || string.IsNullOrEmpty(popText))
        {
            return;
        }

        // 文字が最後まで表示されていたら
        if (sysLabel.Text.Length >= popText.Length)
        {
            isPlaying = false;
            return;
        }

        // 次の文字表示タイミングが来ていなかったら
        if (nextTimer > Time.time)
        {
            return;    // 何もしない
        }

        // At most one character step runs per frame, so 40 per second (0.025 s apart) in a 30 fps
        // game shows about 30 characters a second.
        float waitTime = 1.0f / charsPerSecond;
        nextTimer = Time.time + waitTime;

        // バックスラッシュなら改行扱いにして
        // 2文字分表示を伸ばす
        if (popText[sysLabel.Text.Length] == '\\')
        {
            // A backslash and the character after it are added together, so a sequence such as \n
            // never shows half-typed.
            sysLabel.Text += popText[sysLabel.Text.Length];
            sysLabel.Text += popText[sysLabel.Text.Length];
        }
        else
        {
            sysLabel.Text += popText[sysLabel.Text.Length];
        }
    }

    /// <summary>
    /// 表示テキストを変えて、エフェクトをリセット
    /// </summary>
    public void SetText(string text)
    {
        if (sysLabel == null)
        {
            sysLabel = gameObject.GetComponent<UISysFontLabel>();
        }

        // The label text must stay a prefix of popText, because its length is the typing position,
        // so changing the label elsewhere shifts that position.
        sysLabel.Text = string.Empty;

        popText   = text;
        // Zero lets the first character appear on the next Update.
        nextTimer = 0f;
        isPlaying = true;
    }

    public void EndText()
    {
        sysLabel.Text = popText;
        isPlaying = false;
    }
}
