// Stand-in for the UniWebView plug-in's script result: "0" is success.
public class UniWebViewNativeResultPayload
{
    public string resultCode;
    public string data;

    public UniWebViewNativeResultPayload(string resultCode, string data)
    {
        this.resultCode = resultCode;
        this.data = data;
    }

    public override string ToString()
    {
        return "resultCode=" + resultCode + ",data=" + data;
    }
}
