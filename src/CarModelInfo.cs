/// <summary>
/// An owned car model, saved with the player: VideoNum counts the videos watched towards a video
/// unlock, -1 once unlocked.
/// </summary>
public class CarModelInfo
{
    public int ID;
    public int Level;
    public int VideoNum;

    public CarModelInfo()
    {
    }

    public CarModelInfo(int id, int level, int videoNum)
    {
        ID = id;
        Level = level;
        VideoNum = videoNum;
    }
}
