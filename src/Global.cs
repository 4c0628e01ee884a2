/// <summary>
/// The player data of this launch, shared by the whole game.
/// </summary>
public class Global
{
    public static PlayerData gPlayerData;

    public static void Init()
    {
        gPlayerData = LoadingMgr.Inst.gPlayerData;
    }
}
