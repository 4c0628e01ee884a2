// Stand-in for the UniWebView plug-in's script result: "0" is success.
public class UniWebViewNativeResultPayload
{
    public string resultCode;

    public UniWebViewNativeResultPayload(string resultCode)
    {
        this.resultCode = resultCode;
    }
}
