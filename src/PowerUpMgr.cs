/// <summary>
/// What the player's cars earn.
/// </summary>
public class PowerUpMgr
{
    /// <summary>
    /// The earnings of the cars in the player's slots (car ids, 0 for an empty slot).
    /// </summary>
    public static decimal CarAllEarnings
    {
        get
        {
            decimal earnings = 0;
            int[] cars = Global.gPlayerData.curItemCarId;
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i] > 0)
                {
                    earnings += Game.TableMgr.GetInstance().GetCarDesc(cars[i]).earnings;
                }
            }
            return earnings;
        }
    }
}
