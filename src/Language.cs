/*
 * On first use, picks Spanish or English from the system language and loads the matching Text
 * resource. It splits the text on CR-LF pairs and returns lines by id.
 */
using UnityEngine;
using System.Text;

public static class Language {
    public static string LangId = "EN";
    static string[] LocalText;

    static Language() {
        var s = Application.systemLanguage;
        switch (s) {
            case SystemLanguage.Spanish: {
                LangId = "ES";
                break;
                }
            default: {
                LangId = "EN";
                break;
                }
            }
        var i = Resources.Load("Text/" + LangId) as TextAsset;
        var t = System.Text.Encoding.UTF8.GetString(i.bytes);
        string[] newLines = { "\n\r", "\r\n" };
        LocalText = t.Split(newLines, System.StringSplitOptions.RemoveEmptyEntries);
        }

    /// <summary>
    /// Ids start at one, so id 1 is the first non-empty line. A line of "-" gives empty text, and
    /// literal \n sequences become line breaks.
    /// </summary>
    public static string Text(int id) {
        var s = LocalText[id - 1];
        if (s == "-")
            return string.Empty;
        else
            return s.Replace("\\n", "\n");
        }
    }
