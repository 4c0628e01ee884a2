/*
 * Copies text to the clipboard through an Android Java object that is created on first use and
 * kept for later calls.
 */
using UnityEngine;

public class CommonUtils
{
    private static AndroidJavaObject _ClipboardInst;
    public static void CopyToClipboard(string input)
    {
        // If there is no Java object, the copy is silently skipped.
        if (ClipboardInst == null)
            return;
        ClipboardInst.Call("copyTextToClipboard", input);
    }

    public static AndroidJavaObject ClipboardInst
    {
        get
        {
            if (_ClipboardInst == null)
            {
                _ClipboardInst = new AndroidJavaObject("com.quararix.commonutils.MainActivity");
            }
            return _ClipboardInst;
        }
    }
}
