/// <summary>
/// A task's progress, saved with the player.
/// </summary>
public class TaskProgressInfo
{
    public int taskId;
    public int taskType;
    public int taskSubtype;
    public int key;
    public int totalNum;
    public int currentNum;
    public bool IsGet;

    /// <summary>
    /// Leaves every number at 0 and IsGet false.
    /// </summary>
    public TaskProgressInfo()
    {
    }

    public TaskProgressInfo(int id, int type, int subtype, int key, int total, int current, bool isGet)
    {
        taskId = id;
        taskType = type;
        taskSubtype = subtype;
        this.key = key;
        totalNum = total;
        currentNum = current;
        IsGet = isGet;
    }

    //完成且未领取
    public bool JudgeShowRedPoint()
    {
        // Uses >=, so overshooting progress such as 12 of 10 still counts. A total of 0 or less is
        // met at once, even with no progress.
        return currentNum >= totalNum && !IsGet;
    }
}
