/*
 * Checks the scene objects placed from the table on level groups, their freeing and reuse across
 * races, and how passed items pay and show effects. Row fetches a table row by ID, and Placed
 * lists every SceneObjCoin under SceneObjRoot, inactive ones included. Build assembles an object
 * group by hand around the player car for the tests that need items of their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
    static SceneObjDesc Row(int id)
    {
        // First throws when no row has the ID.
        return Game.TableMgr.GetInstance().GetSceneObjDescList().First(d => d.ID == id);
    }

    static SceneObjCoin[] Placed()
    {
        // Passing true includes inactive children, so freed objects are still counted for the
        // reuse check.
        return GameObject.Find("SceneObjRoot").GetComponentsInChildren<SceneObjCoin>(true);
    }

    [Fact]
    public void LevelGroupsGetTheirSceneObjects_FinishFreesThem_AndTheyAreReused()
    {
        TestGame.Boot();
        RaceMgr.Inst.StartLevel(1);
        List<SceneObjDesc> rows = Game.TableMgr.GetInstance().GetSceneObjDescList();
        List<string> expected = new List<string>();
        // For the first grid of each group, every table row of that group should sit at the grid
        // position plus RelativePos. Both sides are compared as sorted "ID@position" strings, so
        // order does not matter but duplicates count.
        foreach (MapGrid grid in RaceMgr.Inst.RoadGrids.Where(g => g.groupInnerIndex == 0))
        {
            foreach (SceneObjDesc desc in rows.Where(d => d.GridGroupID == grid.groupId))
            {
                expected.Add(desc.ID + "@" + (grid.position() + desc.RelativePos));
            }
        }
        SceneObjCoin[] coins = Placed();
        Assert.NotEmpty(expected);
        Assert.Equal(expected.OrderBy(s => s), coins.Select(c => c.Desc.ID + "@" + c.transform.position).OrderBy(s => s));

        // A speed pad (type 4) reads speed|time|keep from its szParam.
        SceneObjCoin pad = coins.First(c => c.Desc.Type == 4);
        // With szParam "5|1|2" this expects AddSpeed 5, AddTime 1 and KeepTime 2.
        Assert.Equal(pad.Desc.szParam, pad.AddSpeed + "|" + pad.AddTime + "|" + pad.KeepTime);
        TestGame.Run(3);
        Assert.True(pad.IsWorking);

        RaceMgr.Inst.EndRace(false);
        Assert.All(Placed(), c => Assert.True(c.IsFree));

        // The next race re-uses the freed objects.
        RaceMgr.Inst.StartLevel(1);
        // The same number of objects after restarting shows the freed ones were placed again
        // rather than added.
        Assert.Equal(coins.Length, Placed().Length);
    }

    /// <summary>
    /// The art is a blank placeholder with no items of its own, so this test builds its groups
    /// itself: one tagged ("Player") item each, on the player car's way, plus one far to the side.
    /// </summary>
    [Fact]
    public void PassedItemsPayOnce_ShowTheEffectForItsTime_SpeedPadGetsItsCollider()
    {
        TestGame.Boot();
        // The login answer may overwrite the player's counts: wait for it first.
        TestGame.RunUntil(() => ServerMgr.GetInstance().LoginData != null);
        TestGame.Run(2);
        PlayerData data = Global.gPlayerData;
        // Clears every car slot and then slots cars 2 and 3, whose earnings, per the later
        // comment, add to 11.
        for (int i = 0; i < data.curItemCarId.Length; i++)
        {
            data.curItemCarId[i] = 0;
        }
        data.curItemCarId[0] = 2;
        data.curItemCarId[1] = 3;
        RaceMgr.Inst.StartLevel(1);
        // Finish frees the table-placed objects so that payments come from the groups built below.
        SceneObjMgr.GetInstance().Finish();
        Transform car = CarMgr.GetInstance().PlayerCar.transform;
        decimal money = data.nOwnMoney;
        int diamond = data.iOwnDiamond;
        int adCoin = data.iAdCoin;

        SceneObjDesc coinRow = Row(1);
        Assert.Equal(-1, coinRow.Param);
        // The coin group gets one item on the car's way and one 30 units to the side, which must
        // not pay.
        SceneObjCoin coin = Build(coinRow, car, new Vector3(0, 0, 0), new Vector3(30, 0, 0));
        SceneObjCoin gem = Build(Row(3), car, new Vector3(0, 0, 0));
        SceneObjCoin ad = Build(Row(5), car, new Vector3(0, 0, 0));
        SceneObjCoin pad = Build(Row(6), car, new Vector3(0, 0, 0));
        BoxCollider box = pad.GetComponentInChildren<BoxCollider>();
        Assert.True(box != null && box.isTrigger);
        Assert.Equal(5f, pad.AddSpeed);

        TestGame.Run(4);
        // Param -1: the configured coin factor times what the slotted cars earn (3 + 8).
        decimal factor = (decimal)Excel_Conf.GetConfigFloatValue(Excel_Conf.sceneobj_CoinParam);
        // With the coin factor of 0.5, money grows by 0.5 × 11 = 5.5.
        Assert.Equal(money + factor * 11m, data.nOwnMoney);
        Assert.Equal(diamond + Row(3).Param, data.iOwnDiamond);
        Assert.Equal(adCoin + Row(5).Param, data.iAdCoin);
        SceneObjEffect[] effects = GameObject.Find("SceneObjRoot").GetComponentsInChildren<SceneObjEffect>(true);
        Assert.Equal(3, effects.Count(e => e.gameObject.activeSelf));

        // Thirty more frames leave the counts unchanged, so each item paid once. The three effects
        // are hidden again and no new ones appear.
        TestGame.Run(30);
        Assert.Equal(money + factor * 11m, data.nOwnMoney);
        Assert.Equal(diamond + Row(3).Param, data.iOwnDiamond);
        Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));
        Assert.Equal(3, effects.Length);
    }

    [Fact]
    public void EndlessSpeedPadWithoutItemsWorksOnAfterTheCarPasses()
    {
        TestGame.Boot();
        RaceMgr.Inst.StartEndless();
        // The pad has no items. The checks are that it keeps working and that nothing logs an
        // exception over 20 frames.
        SceneObjCoin pad = Build(Row(6), CarMgr.GetInstance().PlayerCar.transform);
        string log = TestGame.CaptureLog(() => TestGame.Run(20));
        Assert.True(pad.IsWorking);
        Assert.DoesNotContain("Exception", log);
    }

    /// <summary>
    /// Every item is tagged Player and has a MeshFilter. Its local position is pos plus 1.5 units
    /// along the car's forward, minus the row's RelativePos. Init receives the car position, and
    /// working starts at once.
    /// </summary>
    static SceneObjCoin Build(SceneObjDesc desc, Transform car, params Vector3[] items)
    {
        GameObject group = new GameObject(desc.Name);
        foreach (Vector3 pos in items)
        {
            GameObject item = new GameObject("item");
            item.tag = "Player";
            item.AddComponent<MeshFilter>();
            item.transform.parent = group.transform;
            item.transform.localPosition = pos + car.forward * 1.5f - desc.RelativePos;
        }
        SceneObjCoin coin = group.AddComponent<SceneObjCoin>();
        coin.Init(desc, car.position);
        coin.StartWorking();
        return coin;
    }
}
