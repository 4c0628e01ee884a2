// 车模表
public struct CarModelDesc
{
    public int id;
    /// <summary>
    /// These are plain ints; cast them to CarModelOpenType or CarModelAttributeType to compare.
    /// </summary>
    public int openCondition;       // CarModelOpenType
    public int openValue;
    public string model;
    public int[] attType;           // CarModelAttributeType
    public int[] attValue;          // 百分比
}
