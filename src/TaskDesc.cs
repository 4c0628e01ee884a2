// 任务表
public struct TaskDesc
{
    /// <summary>
    /// For example, "3|10" read through Util.Str2IntArray with '|' gives {3, 10}.
    /// </summary>
    public int task_id;
    public int task_type;
    public int task_subtype;
    public string complete_condition;   // key|total
}
