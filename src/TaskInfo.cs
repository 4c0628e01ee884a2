/// <summary>
/// One task of the server's task list.
/// </summary>
public class TaskInfo
{
    public int taskID;
    public int isGet;
    public int isComplate;
    public int curNum;
}
