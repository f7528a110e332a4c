/*
 * Hands text or an image to a messaging app through its custom URL scheme. Text falls back to a
 * web address when the scheme can't be opened, while an image is silently dropped.
 */
using UnityEngine;

public static class Line
{
    public static void SendText(string text)
    {
        if (SysDevice.CanOpenURL("line://msg/text/"))
        {
            Application.OpenURL("line://msg/text/" + EscapeURL(text));
        }
        else
        {
            Application.OpenURL("http://line.naver.jp/R/msg/text/?" + EscapeURL(text));
        }
    }

    public static void SendImage(string path)
    {
        if (!SysDevice.CanOpenURL("line://msg/image/"))
        {
            return;
        }

        // The string returned by PasteBoardPlugin.SetImage is appended to the URL without
        // escaping.
        string s = PasteBoardPlugin.SetImage(path);
        Application.OpenURL("line://msg/image/" + s);
    }

    /// <summary>
    /// Percent-encodes the UTF-8 bytes of str and keeps only digits, ASCII letters, '-', '.' and
    /// '_', using lowercase hex. For example, "a b" becomes "a%20b" and "é" becomes "%c3%a9".
    /// </summary>
    private static string EscapeURL(string str)
    {
        var builder = new System.Text.StringBuilder();
        byte[] ba = System.Text.Encoding.UTF8.GetBytes(str);
        foreach (byte b in ba)
        {
            if ((48 <= b && b <= 57) || // 0-9
                 (65 <= b && b <= 90) || // A-Z
                 (97 <= b && b <= 122) || // a-z 
                 b == 0x2D || b == 0x2E || b == 0x5F)
            {
                builder.Append((char)b);
            }
            else
            {
                builder.Append("%" + b.ToString("x2"));
            }
        }
        return builder.ToString();
    }
}
