/*
 * Shows one car choice in a list: Init stores the car data, loads its shadow sprite and names the
 * object by car ID, then Refresh hides or shows the lock by the player's unlock progress.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 选择车辆 item 脚本
/// </summary>
public class selectCarItem : MonoBehaviour
{
    //车辆icon
    private Image icon;
    //锁控制
    private GameObject lockGo;
    //本身数据
    private CarDesc data;
    //当前是否锁定
    private bool isLock;
    public void Init(CarDesc data)
    {
        this.data= data;
        icon = transform.GetComponent<Image>();
        lockGo = transform.Find("lock").gameObject;

        icon.sprite = ResourceMgr.LoadSprite("UIAtlas/Shadow/shadow_" + data.icon);
        // Refresh needs data and lockGo set first, as it reads both.
        Refresh();
        this.gameObject.name = data.ID.ToString();
        this.gameObject.SetActive(true);
    }

    public void Refresh()
    {
        // For example, a max of 3 locks ID 5 but not ID 3; a locked icon turns black.
        isLock = Global.gPlayerData.iMaxLockedCarId < data.ID;

        lockGo.SetActive(isLock);
        if (isLock)
        {
            icon.color = Color.black;
        }
        else
        {
            icon.color = Color.white;
        }
    }


}
