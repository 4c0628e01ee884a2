/*
 * Boots the game into fresh or reused data folders and checks what the loading path leaves behind.
 * The checks cover the default player and its save, and the analytics event that tells a first
 * launch from later ones. They also cover a round trip of saved fields, the fallback for a save
 * that cannot be parsed, and the hand-off from the loading page to the main page while the rank
 * cooldowns run down. TalkingDataGA.Events is cleared before each boot whose events are checked,
 * so only that boot's events are looked at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot (J1) through the start: player data first and later launches, an unreadable save, the
/// loading page, the load timeout and the rank cooldowns.
/// </summary>
public class BootTests
{
    [Fact]
    public void FirstBootSavesDefaultPlayer_SecondBootLoadsItEqual_Guide02BecomesGuide01()
    {
        TalkingDataGA.Events.Clear();
        // A player the server has no record of, so the login sync keeps the local data.
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString("N"));
        string dir = TestGame.NewDataDir();
        TestGame.Boot(dir);
        PlayerData player = Global.gPlayerData;
        Assert.Contains(TalkingDataGA.Events, e => e.Key == "first_start_loading");
        Assert.DoesNotContain(TalkingDataGA.Events, e => e.Key == "Start_Loading");
        Assert.Equal(1, player.iPlayerLv);
        Assert.Equal(1, player.IMapLevel);
        Assert.Equal(1, player.IMatchMapLevel);
        Assert.Empty(player.CarModelDataDic);
        Assert.Empty(player.TaskInfoDic);
        Assert.Empty(player.buyItemDic);
        // The car slots and bought-car counts that the server sync indexes.
        Assert.True(player.curItemCarId.Length >= Game.TableMgr.GetInstance().GetUserLevelDataDesc(player.iPlayerLv).max_plane);
        Assert.NotEmpty(player.buyCarsNum);
        Assert.Contains("\"FirstStartLoadingOpen\":true", File.ReadAllText(Path.Combine(dir, "PlayerData.json")));

        // These values come back exactly: a decimal beyond the range of int, and the floats 1234.5
        // and 30.25, which binary floats hold without rounding. That lets the JSON comparison
        // below be exact.
        player.CarModelDataDic[3] = new CarModelInfo(3, 2, -1);
        player.TaskInfoDic[101] = new TaskProgressInfo(101, 1, 2, 3, 10, 4, true);
        player.buyItemDic[7] = 1;
        player.curItemCarId[2] = 5;
        player.buyCarsNum[1] = 9;
        player.nOwnMoney = 123456789012345m;
        player.iMaxEndlessDistance = 1234.5f;
        player.SpeedUpTime = 30.25f;
        player.iPlayerLv = 4;
        player.IMapLevel = 6;
        player.iOwnDiamond = 17;
        // Guide02 is saved so the reload can be seen turning it into Guide01.
        player.iGuideId = GuideEnum.Guide02;
        player.SaveData();

        TalkingDataGA.Events.Clear();
        TestGame.Boot(dir);
        Assert.Contains(TalkingDataGA.Events, e => e.Key == "Start_Loading");
        Assert.DoesNotContain(TalkingDataGA.Events, e => e.Key == "first_start_loading");
        // The reload builds a new PlayerData, so equality is checked by content, not by reference.
        Assert.NotSame(player, Global.gPlayerData);
        Assert.Equal(GuideEnum.Guide01, Global.gPlayerData.iGuideId);
        // The old object is brought in line with the three fields the reload changes (guide, name
        // and id), so every other field must match in the JSON.
        player.iGuideId = GuideEnum.Guide01;
        // The login answer names the player.
        player.sPlayerName = Global.gPlayerData.sPlayerName;
        player.sPlayerID = Global.gPlayerData.sPlayerID;
        Assert.Equal(JsonMapper.ToJson(player), JsonMapper.ToJson(Global.gPlayerData));
        Assert.Equal(2, Global.gPlayerData.CarModelDataDic[3].Level);
        Assert.Equal(4, Global.gPlayerData.TaskInfoDic[101].currentNum);
        Assert.Equal(1, Global.gPlayerData.buyItemDic[7]);
    }

    [Fact]
    public void UnreadableSave_GivesDefaultPlayer_AndLogLine()
    {
        TestGame.Boot();
        // A JSON cut off mid-value, written after the first boot so that the next load reads it.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerData.json"), "{\"iPlayerLv\":7,\"CarModelDataDic\":");
        TalkingDataGA.Events.Clear();
        string log = TestGame.CaptureLog(() =>
        {
            // The loading scene with isDebug ticked, so Debugger.Log writes.
            EngineLoop.Reset();
            GameObject scene = new GameObject("LoadingMgr");
            // The object is inactive while the component is added, so isDebug is set before
            // LoadingMgr's Awake runs on activation.
            scene.SetActive(false);
            scene.AddComponent<LoadingMgr>().isDebug = true;
            scene.SetActive(true);
            new GameObject("AdsManager").AddComponent<AdsManager>();
            Assert.True(TestGame.RunUntil(() => LoadingMgr.Inst.IsLoadCompleteScene));
        });
        Assert.Contains("readPlayerData Error=", log);
        // The fallback is the default player, at level 1 with a non-null model dictionary, and it
        // counts as a first launch.
        Assert.Equal(1, Global.gPlayerData.iPlayerLv);
        Assert.NotNull(Global.gPlayerData.CarModelDataDic);
        Assert.Contains(TalkingDataGA.Events, e => e.Key == "first_start_loading");
    }

    [Fact]
    public void LoadingPageClosesAndMainOpens_NoTimeout_RankCooldownsCountToZero()
    {
        int timeouts = 0;
        // Counts timeout events. The listener is removed in finally so that a failing assertion
        // does not leave it attached.
        Action<object[]> onTimeOut = args => timeouts++;
        EventManager.AddListener("LoadSceneTimeOut", onTimeOut);
        try
        {
            LoadingMgr mgr = TestGame.Boot();
            Assert.True(mgr.IsLoadCompleteScene);
            UIGameMain main = PageMgr.ShowPage<UIGameMain>();
            Assert.NotNull(main);
            // A second ShowPage returns the page already open instead of a new one.
            Assert.Same(main, PageMgr.ShowPage<UIGameMain>());
            RankMgr.GetInstance().RefreshEndLessRankTime = 3f;
            RankMgr.GetInstance().RefreshMapLevelRankTime = 1.5f;
            TestGame.Run(1);
            Assert.Null(GameObject.Find("UILoading"));
            Assert.NotNull(GameObject.Find("UIGameMain"));
            // One frame takes less than 0.1 s off the 3 s cooldown, so it counts down rather than
            // clearing at once.
            Assert.True(RankMgr.GetInstance().RefreshEndLessRankTime > 2.9f);

            // After 640 frames, both cooldowns must stop at exactly 0, not below, and no timeout
            // may have fired.
            TestGame.Run(640);
            Assert.Equal(0, timeouts);
            Assert.Equal(0f, RankMgr.GetInstance().RefreshEndLessRankTime);
            Assert.Equal(0f, RankMgr.GetInstance().RefreshMapLevelRankTime);
        }
        finally
        {
            EventManager.RemoveListener("LoadSceneTimeOut", onTimeOut);
        }
    }
}
