/*
 * Checks how car models open, are equipped, shown and add bonuses, and also covers two small
 * components, the car-select item and the billboard. Each test boots the game. The model tests
 * then reset the shared player through NewPlayer, drive CarModelMgr, and read results back from
 * Global.gPlayerData, the model table in TableMgr and the scene objects the manager creates. Row
 * picks a table row by its open condition, so the expectations follow the table's own numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarModelTests
{
    static CarModelDesc Row(int openType)
    {
        // First throws if the table has no row with that open condition.
        return Game.TableMgr.GetInstance().GetCarModelDescList().First(r => r.openCondition == openType);
    }

    /// <summary>
    /// Boots and waits for the login answer (the server's record of this machine, shared by all
    /// tests, merges in), then starts a player without models who meets no open condition.
    /// </summary>
    static PlayerData NewPlayer()
    {
        TestGame.Boot();
        // The login answer merges the server record into the player, so the fields are reset only
        // after it has arrived and two more frames have run.
        TestGame.RunUntil(() => ServerMgr.GetInstance().LoginData != null);
        TestGame.Run(2);
        PlayerData data = Global.gPlayerData;
        // Cleared so the open checks start with nothing owned and every progress field at zero or
        // its first level.
        data.CarModelDataDic.Clear();
        data.CarModelUseId = 0;
        data.signInDays = 0;
        data.iMaxLockedCarId = 1;
        data.IMapLevel = 1;
        data.IMatchMapLevel = 1;
        data.iMaxEndlessDistance = 0;
        data.iPlayerLv = 1;
        data.iAdCoin = 0;
        return data;
    }

    [Fact]
    public void FirstUse_UnlocksTheModelsWhoseConditionIsMet_EquipsTheFirst_BuildsTheGrid()
    {
        PlayerData data = NewPlayer();
        // Type01 (sign-in days) opens at 0; Type02 and Type06 are met exactly, Type03 misses by one.
        data.iMaxLockedCarId = Row(2).openValue;
        data.IMapLevel = Row(3).openValue - 1;
        data.iPlayerLv = Row(6).openValue;
        // The fields are set before the manager is fetched, and the unlocks checked below follow
        // from that first use.
        CarModelMgr mgr = CarModelMgr.GetInstance();

        Assert.Equal(new[] { Row(1).id, Row(2).id, Row(6).id }, data.CarModelDataDic.Keys.OrderBy(k => k));
        Assert.Equal(Row(1).id, data.CarModelUseId);
        CarModel model = GameObject.Find("CarModelRoot").GetComponentsInChildren<CarModel>().Single();
        Assert.StartsWith(Row(1).model, model.name);

        int count = Game.TableMgr.GetInstance().GetCarModelDescList().Count;
        List<List<CarModelData>> grid = mgr.GetCarModelUIData;
        // Rows of 6, rounded up. With 13 table rows that gives (13+5)/6 = 3 rows and 18 cells, of
        // which the 5 past the table are blank.
        Assert.Equal((count + 5) / 6, grid.Count);
        Assert.All(grid, row => Assert.Equal(6, row.Count));
        List<CarModelData> cells = grid.SelectMany(row => row).ToList();
        // State 2 marks the padding cells, which carry no info.
        Assert.All(cells.Skip(count), c => Assert.True(c.state == 2 && c.info == null));
        // State 0 cells are exactly the owned models. The state 1 cells are the rest, which is
        // count minus the three owned.
        Assert.Equal(data.CarModelDataDic.Keys.OrderBy(k => k), cells.Where(c => c.state == 0).Select(c => c.info.ID).OrderBy(k => k));
        Assert.Equal(count - 3, cells.Count(c => c.state == 1));

        // A second player-level model opens at its own level beside the owned first one.
        CarModelDesc second = Row(6);
        // The copied row gets an id past the table and opens five levels later, so it stays closed
        // until the player reaches that level.
        second.id = count + 1;
        second.openValue += 5;
        Game.TableMgr.GetInstance().GetCarModelDescList().Add(second);
        data.iPlayerLv = second.openValue;
        // JudgeOpenCarModel returns true here because the check opens the new row; Row(6) was
        // owned already.
        Assert.True(mgr.JudgeOpenCarModel(CarModelOpenType.Type06));
        Assert.Contains(second.id, data.CarModelDataDic.Keys);
    }

    [Fact]
    public void VideoModelUnlocksAfterOpenValueCalls_OwnedUnlockedModelsSumTheirBonuses()
    {
        NewPlayer();
        CarModelMgr mgr = CarModelMgr.GetInstance();
        CarModelDesc video = Row(8);
        int opened = 0;
        Action<object[]> onOpen = args => opened++;
        EventManager.AddListener("UpdateOpenCarModel", onOpen);
        float speed = mgr.GetCarModelAddBuffByType(CarModelAttributeType.Speed);
        // openValue - 1 calls leave the model one short. With openValue 3, two calls give VideoNum
        // 2 and state 1.
        for (int i = 1; i < video.openValue; i++)
        {
            mgr.UpdateCarModelVideoNum();
        }
        Assert.Equal(1, mgr.GetCarModelDataByID(video.id).state);
        Assert.Equal(video.openValue - 1, Global.gPlayerData.CarModelDataDic[video.id].VideoNum);
        // A model still being unlocked gives no bonus.
        Assert.Equal(speed, mgr.GetCarModelAddBuffByType(CarModelAttributeType.Speed));
        Assert.Equal(0, opened);

        // The last call unlocks it: VideoNum becomes -1, state becomes 0, and UpdateOpenCarModel
        // fires once.
        mgr.UpdateCarModelVideoNum();
        EventManager.RemoveListener("UpdateOpenCarModel", onOpen);
        Assert.Equal(0, mgr.GetCarModelDataByID(video.id).state);
        Assert.Equal(-1, Global.gPlayerData.CarModelDataDic[video.id].VideoNum);
        Assert.Equal(1, opened);

        // Table rows: 3 speed 5 + drift 5, 4 speed 10, 8 (in progress) speed 10 + drift 10.
        Dictionary<int, CarModelInfo> dic = Global.gPlayerData.CarModelDataDic;
        dic.Clear();
        dic.Add(3, new CarModelInfo(3, 1, 0));
        dic.Add(4, new CarModelInfo(4, 1, -1));
        dic.Add(8, new CarModelInfo(8, 1, 2));
        // VideoNum -1 and 0 both count as unlocked, while a positive count does not, and points
        // are hundredths. Speed is 5 + 10 = 15, giving 0.15; drift comes from row 3 alone, giving
        // 0.05; row 8 adds nothing.
        Assert.Equal(0.15f, mgr.GetCarModelAddBuffByType(CarModelAttributeType.Speed), 4);
        Assert.Equal(0.05f, mgr.GetCarModelAddBuffByType(CarModelAttributeType.Drift), 4);
    }

    [Fact]
    public void ShowHideFollowTheCalls_ALockedUIModelDoesNotPlay()
    {
        NewPlayer();
        GameObject modelCamera = new GameObject("UICarModelCamera");
        GameObject panelCamera = new GameObject("UICarModelPanelCamera");
        GameObject carCamera = new GameObject("UICarCamera");
        CarModelMgr mgr = CarModelMgr.GetInstance();
        GameObject uiRoot = GameObject.Find("UICarModelRoot");
        // Fetching the manager above has already turned the panel camera off.
        Assert.False(panelCamera.activeSelf);
        mgr.HideUICarModel();
        Assert.False(uiRoot.activeSelf);
        mgr.ShowUICarModel();
        Assert.True(uiRoot.activeSelf && panelCamera.activeSelf);
        mgr.HideCarModel();
        Assert.False(modelCamera.activeSelf || carCamera.activeSelf);
        mgr.ShowCarModel();
        Assert.True(modelCamera.activeSelf && carCamera.activeSelf);

        // Model 2 is created locked, and PlayUIHuDong leaves it still.
        mgr.CreateUICarModel(2, true);
        CarModel locked = uiRoot.GetComponentInChildren<CarModel>();
        mgr.PlayUIHuDong();
        Assert.True(locked.IsLock);
        Assert.False(locked.IsPlaying);

        // Creating model 3 replaces the locked one, as Single finds only one model under the root,
        // and after a frame it plays by itself.
        mgr.CreateUICarModel(3);
        TestGame.Run(1);
        CarModel open = uiRoot.GetComponentsInChildren<CarModel>().Single();
        Assert.False(open.IsLock);
        Assert.True(open.IsPlaying);
        mgr.StopUICarModelAnimation();
        Assert.False(open.IsPlaying);
        mgr.PlayUIHuDong();
        Assert.True(open.IsPlaying);
    }

    [Fact]
    public void SelectCarItem_LoadsTheIcon_ShowsTheLockAboveTheUnlockedCar()
    {
        TestGame.Boot();
        Global.gPlayerData.iMaxLockedCarId = 1;
        GameObject go = new GameObject("item");
        Image icon = go.AddComponent<Image>();
        GameObject lockGo = new GameObject("lock");
        lockGo.transform.parent = go.transform;
        go.SetActive(false);
        selectCarItem item = go.AddComponent<selectCarItem>();
        CarDesc car = Game.TableMgr.GetInstance().GetCarDesc(2);
        item.Init(car);
        // Car 2 is above the player's highest unlocked car 1, so Init shows its shadow icon tinted
        // black with the lock on. Init also activates the object, which was handed to it inactive.
        Assert.Equal("shadow_" + car.icon, icon.sprite.name);
        Assert.Equal(car.ID.ToString(), go.name);
        Assert.True(go.activeSelf && lockGo.activeSelf);
        Assert.Equal(Color.black, icon.color);

        Global.gPlayerData.iMaxLockedCarId = car.ID;
        // Refresh reads iMaxLockedCarId again, so raising it to car 2 hides the lock and restores
        // white.
        item.Refresh();
        Assert.False(lockGo.activeSelf);
        Assert.Equal(Color.white, icon.color);
    }

    [Fact]
    public void BillBoardFollowsItsBoundTransformEachFrame()
    {
        TestGame.Boot();
        GameObject target = new GameObject("target");
        BillBoard board = new GameObject("board").AddComponent<BillBoard>();
        board.BindTrans = target.transform;
        // Two different positions, (1,2,-3) then (2,4,-6), are each matched after a single frame.
        for (int i = 1; i <= 2; i++)
        {
            target.transform.position = new Vector3(i, 2 * i, -3 * i);
            TestGame.Run(1);
            Assert.Equal(target.transform.position, board.transform.position);
        }
    }
}
