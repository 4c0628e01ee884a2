/*
 * Checks that boot loads the tables and their parsed values, that loading tables after the login
 * answer runs the server judgement again, that a scene object row survives writing and reading,
 * and how the endless group list is parsed.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using Xunit;

public class TableTests
{
    [Fact]
    public void BootLoadsTheTables()
    {
        TestGame.Boot();
        TableMgr tables = TableMgr.GetInstance();
        // IsLoadingTables is already true once loading completes.
        Assert.True(ServerMgr.GetInstance().IsLoadingTables);

        RoadDesc road = tables.GetRoadDesc(2);
        Assert.Equal(new List<int> { 3, 4, 2, 1 }, road.blocks);
        Assert.Equal(16f, road.speedmax);
        Assert.Equal(new List<int> { 5, 3 }, tables.GetGridGroupDesc(3).blocks);
        // Grid fields are stored as ints and cast to the direction and alignment enums to compare.
        Assert.Equal(E_MapGridDir.Right, (E_MapGridDir)tables.GetGridDesc(4).dir);
        Assert.Equal(E_MapGridAligne.Right, (E_MapGridAligne)tables.GetGridDesc(4).align);
        Assert.Equal(new int[] { 1, 2 }, tables.GetCarModelDesc(3).attType);
        Assert.Equal(8, tables.GetCarModelDescList().Count);
        Assert.Equal("3|1000", tables.GetTaskDesc(3).complete_condition);
        Assert.Equal(0.8f, tables.GetCarDesc(2).drift);
        Assert.Equal(3, tables.GetCarAILevelDesc(1).RandomDict.Count);
        Assert.Equal(2, tables.GetEndlessDescList()[1].groupRightList.Count);
        Assert.Equal(ShopItemEffectType.Discount, tables.GetShopItemDescList()[3].effectType);
        Assert.Equal(-1, tables.GetSceneObjDescList()[0].Param);
        Assert.Equal(2, Excel_Conf.GetConfigIntValue("EndlessMaxStyleNum"));
        Assert.Equal(0.5f, Excel_Conf.GetConfigFloatValue(Excel_Conf.sceneobj_CoinParam));
    }

    [Fact]
    public void TablesLoadedAfterTheLoginAnswerRunTheServerJudgement()
    {
        TestGame.Boot();
        ServerMgr server = ServerMgr.GetInstance();
        // The first judgement runs during boot. Clearing the flag and setting mapLevel 3 in both
        // the login answer and the server data lets LoadConfig(null) judge again within the call,
        // so the player's level becomes 3.
        Assert.True(TestGame.RunUntil(() => server.IsJudgeData));
        // The login answered first: a server record ahead of the player overwrites the local data.
        server.IsJudgeData = false;
        server.LoginData.result.roledata.mapLevel = 3;
        server.ServerData.mapLevel = 3;
        TableMgr.GetInstance().LoadConfig(null);
        Assert.True(server.IsJudgeData);
        Assert.Equal(3, Global.gPlayerData.IMapLevel);
    }

    [Fact]
    public void SceneObjTableLineReadsBackEqual()
    {
        SceneObjDesc coin = new SceneObjDesc
        {
            ID = 7, Name = "Coin", Dis = 2.5f, Type = 0, Param = -1, szParam = "-1",
            RelativePos = new Vector3(-1.25f, 0.5f, -30.75f), RelativeAngle = new Vector3(0, 90f, 0), GridGroupID = 3,
        };
        SceneObjDesc pad = new SceneObjDesc
        {
            ID = 8, Name = "SpeedPad", Dis = 0, Type = 4, Param = 0, szParam = "5|1|2",
            RelativePos = new Vector3(-4f, 0.05f, -18f), RelativeAngle = Vector3.zero, GridGroupID = 1,
        };
        // Writing a row with ConvertToTableLine and reading it back must give an equal descriptor.
        // The fractions chosen, such as -30.75 and 0.05, must survive the text form.
        Assert.Equal(coin, TableMgr.ReadSceneObjDesc(coin.ConvertToTableLine()));
        Assert.Equal(pad, TableMgr.ReadSceneObjDesc(pad.ConvertToTableLine()));
    }

    [Fact]
    public void EndlessGroupListReadsRangesSinglesAndSkipsEmptySegments()
    {
        // Segments split on ';'. "1-3,20" gives min 1, max 3 and weight 20, and "6,10" gives min =
        // max = 6 and weight 10. The empty segments between them and at the end are skipped, which
        // leaves two entries.
        List<WeightData> list = EndlessDesc.MakeGroupList("1-3,20;;6,10;");
        Assert.Equal(2, list.Count);
        Assert.Equal(new[] { 1, 3, 20 }, new[] { list[0].min, list[0].max, list[0].weight });
        Assert.Equal(new[] { 6, 6, 10 }, new[] { list[1].min, list[1].max, list[1].weight });
    }
}
