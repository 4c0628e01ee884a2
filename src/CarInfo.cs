/// <summary>
/// One car slot of the server's car list. pos is a number here, so the upload's own text form
/// ("pos":"0;3") cannot be read into it and ServerMgr falls back to parsing that form.
/// </summary>
public class CarInfo
{
    public int pos;
    public int level;
}
