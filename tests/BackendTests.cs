/*
 * Drives the game's login sync and its server calls against the game server that TestGame starts,
 * and checks the request signature by computing it again. Post, Login and Upload act as a second
 * client: they sign a JSON body, post it under miniGameFB and return the answer's result object.
 * Each test uses them to seed the player's record or read it back while the booted game works on
 * the same player id. NewPlayer ties the two together through the GAME_DEVICE_ID variable, and
 * BootAndJudge waits until ServerMgr reports IsJudgeData after a boot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using Xunit;

/// <summary>
/// The server login and sync (J2), the server requests (J3) and their signing (J4), against the
/// game server stand-in that TestGame starts.
/// </summary>
public class BackendTests
{
    // A signed post as the game makes it: another device of the same player, or a look at the record.
    private static JsonData Post(string path, JsonData request)
    {
        // The signature is taken over the body before timestamp and signature are added, so these
        // two fields are not part of what is signed. getEncryptionResults returns the timestamp at
        // index 0 and the hash at index 1.
        ArrayList sign = Encryption.getEncryptionResults(request.ToJson());
        request["timestamp"] = sign[0].ToString();
        request["signature"] = sign[1].ToString();
        using (HttpClient client = new HttpClient())
        {
            // Blocks on .Result, so each test stays synchronous and nothing is awaited.
            HttpResponseMessage answer = client.PostAsync(TestGame.ServerUrl + "/miniGameFB/" + path, new StringContent(request.ToJson(), Encoding.UTF8, "application/json")).Result;
            // Only the result member is returned, so callers index straight into STATE, roledata,
            // playerName or sign.
            return JsonMapper.ToObject(answer.Content.ReadAsStringAsync().Result)["result"];
        }
    }

    internal static JsonData Login(string id)
    {
        JsonData request = new JsonData();
        request["opType"] = "LOGIN";
        request["playerID"] = id;
        request["gameID"] = "YOUR_GAME_ID";
        return Post("option.do", request);
    }

    /// <summary>
    /// Writes a record as another device would, with a fixed money field, and fails the test unless
    /// the server answers STATE success. The tests use it to put the record ahead of the booted
    /// game.
    /// </summary>
    private static void Upload(string id, int mapLevel, int playerLevel, int diamond)
    {
        JsonData request = new JsonData();
        request["opType"] = "UP";
        request["playerID"] = id;
        request["mapLevel"] = mapLevel;
        request["playerLevel"] = playerLevel;
        request["diamond"] = diamond;
        request["money"] = "10";
        Assert.Equal("success", Post("option.do", request)["STATE"].ToString());
    }

    private static string NewPlayer()
    {
        // Format N gives 32 hex digits without dashes, a new id per test, so no record left by
        // another test is found.
        string id = Guid.NewGuid().ToString("N");
        // Set before any boot, so the game logs in under the same id that the test posts with.
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", id);
        return id;
    }

    private static void BootAndJudge(string dataDir)
    {
        TestGame.Boot(dataDir);
        Assert.True(TestGame.RunUntil(() => ServerMgr.GetInstance().IsJudgeData));
    }

    [Fact]
    public void SyncUploadsNewPlayerThenLocalProgressThenOverwritesFreshFolder()
    {
        string id = NewPlayer();
        string dir = TestGame.NewDataDir();
        BootAndJudge(dir);
        // Empty record: the first upload (SendInitServerPlayerData)
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"].ContainsKey("carInfoList")));

        // Several kinds of synced data are raised at once: levels, money, slots, counts and the
        // three dictionaries, so the later comparisons cover each kind.
        PlayerData player = Global.gPlayerData;
        player.IMapLevel = 3;
        player.iPlayerLv = 2;
        player.nOwnMoney = 1234;
        player.iOwnDiamond = 56;
        player.curItemCarId[2] = 4;
        player.buyCarsNum[0] = 2;
        player.buyItemDic[2] = 1;
        player.TaskInfoDic[1] = new TaskProgressInfo(1, 1, 1, 1, 10, 4, false);
        player.CarModelDataDic[4] = new CarModelInfo(4, 1, 3);
        player.SaveData();
        // A record at levels 1/1 still counts as empty: uploaded again
        BootAndJudge(dir);
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"]["mapLevel"].ToString() == "3"));

        // Same device, fresh folder: the server is ahead and overwrites the local player
        BootAndJudge(TestGame.NewDataDir());
        // Both the live player and a fresh load of the save file must hold the server's values, so
        // the overwrite has to reach disk as well as memory.
        PlayerData saved = new PlayerData();
        Tools.StorageTool.LoadClassFromLocal(ref saved);
        foreach (PlayerData p in new PlayerData[] { Global.gPlayerData, saved })
        {
            Assert.Equal(3, p.IMapLevel);
            Assert.Equal(2, p.iPlayerLv);
            Assert.Equal(1234m, p.nOwnMoney);
            Assert.Equal(56, p.iOwnDiamond);
            Assert.Equal(4, p.curItemCarId[2]);
            Assert.Equal(2, p.buyCarsNum[0]);
            Assert.True(p.buyItemDic.ContainsKey(1) && p.buyItemDic.ContainsKey(2));
            Assert.Equal(4, p.TaskInfoDic[1].currentNum);
            Assert.Equal(3, p.CarModelDataDic[4].VideoNum);
        }

        // Local ahead of a record past 1/1: CompareData uploads
        Global.gPlayerData.iOwnDiamond = 57;
        Global.gPlayerData.SaveData();
        // Boots the folder named in GAME_DATA_DIR again, with 57 diamonds saved against a record
        // already at map level 3, which no longer counts as empty.
        BootAndJudge(Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"]["diamond"].ToString() == "57"));
    }

    [Fact]
    public void UploadBehindServerGetsItsRoleDataAndASecondUploadWithin60sFails()
    {
        string id = NewPlayer();
        // The record is written before this device ever boots, so the fresh folder starts behind
        // it and takes level 4 and 99 diamonds from the server.
        Upload(id, 4, 3, 99);
        BootAndJudge(TestGame.NewDataDir());
        Assert.Equal(4, Global.gPlayerData.IMapLevel);
        Assert.Equal(99, Global.gPlayerData.iOwnDiamond);

        // Another device moves on; this one's upload is behind and answered STATE fail
        Upload(id, 6, 3, 120);
        // An upload from the device that is behind is answered with the newer role data, which the
        // game applies: map level 6 and 120 diamonds.
        ServerMgr.GetInstance().SendServerMapLevel();
        Assert.True(TestGame.RunUntil(() => Global.gPlayerData.IMapLevel == 6));
        Assert.Equal(120, Global.gPlayerData.iOwnDiamond);

        string error = null;
        bool answered = false;
        // Straight after the upload above, this full upload falls inside the 60 s wait and must
        // reach only the error callback.
        ServerMgr.GetInstance().SendInitServerPlayerData("UP", s => answered = true, e => error = e);
        // A fixed 20 frames are run, since a callback that never fires cannot be waited for.
        TestGame.Run(20);
        Assert.NotNull(error);
        Assert.False(answered);
    }

    [Fact]
    public void EachRequestReachesTheServerAndItsAnswerTheCallback()
    {
        string id = NewPlayer();
        BootAndJudge(TestGame.NewDataDir());
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"].ContainsKey("carInfoList")));

        List<string> answers = new List<string>();
        // Failures are kept as text starting with "fail", so a failed request would break the JSON
        // parse below instead of passing unseen.
        Action<string> ok = s => answers.Add(s);
        Action<string> fail = e => answers.Add("fail " + e);
        ThirdPartNotifacation.SendChipNum(3, 1, ok, fail);
        ThirdPartNotifacation.GetOffLineTime(ok, fail);
        ThirdPartNotifacation.SendEndLessTime(ok, fail);
        ThirdPartNotifacation.RequestRankData(RankType.MapLevel, ok, fail);
        ThirdPartNotifacation.ReportTurnSign(true, ok, fail);
        ThirdPartNotifacation.SendRename("Racer", ok, fail);
        // Six requests give six answers, so the wait ends only when every callback has fired once.
        Assert.True(TestGame.RunUntil(() => answers.Count == 6));
        // The server checks each signature
        Assert.All(answers, a => Assert.Equal("success", JsonMapper.ToObject(a)["result"]["STATE"].ToString()));
        Assert.Contains(answers, a => a.Contains("\"playerID\":\"" + id + "\""));
        JsonData login = Login(id);
        // Each field read back comes from one request above: the name from SendRename, sign 1 from
        // ReportTurnSign(true), and join_count 3 from the chip count 3.
        Assert.Equal("Racer", login["playerName"].ToString());
        Assert.Equal("1", login["sign"].ToString());
        Assert.Equal("3", login["roledata"]["join_count"].ToString());
        // The token is cleaned before upload: "<AB cd>" loses its brackets and space and is
        // lowercased to "abcd".
        LoadingMgr.Inst.GetComponent<ThirdPartNotifacation>().IosDeviceTokenCallBack("<AB cd>");
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"].ContainsKey("token")));
        Assert.Equal("abcd", Login(id)["roledata"]["token"].ToString());
        Assert.True(TestGame.RunUntil(() => Login(id)["roledata"].ContainsKey("endlessStartTime")));

        // The single-field uploads share a 60 s wait; each is let through here
        ServerMgr mgr = ServerMgr.GetInstance();
        // Resetting m_CurSendTime to 0 before each send opens the shared wait. Without it, only
        // the first send of the loop would go out.
        FieldInfo sendTime = typeof(ServerMgr).GetField("m_CurSendTime", BindingFlags.NonPublic | BindingFlags.Instance);
        Action[] sends = { () => mgr.SendServerDiamond(0), () => mgr.SendServerPlayerLevel(0), () => mgr.SendServerParkingPlace(0),
            mgr.SendServerCarInfoList, mgr.SendServerCarModelData, mgr.SendServerSpinFreeNum, mgr.SendServerDistanceRaceNum,
            mgr.SendServerDistanceMax, mgr.SendServerMapLevel, mgr.SendServerTaskInfoList, mgr.SendServerCarBuyNumList,
            () => mgr.SendServerCarAddBuffLevel(0), () => mgr.SendServerCarReducePriceLevel(0), mgr.SendServerTwoSpeedTime, mgr.SendServerFiveEarningTime };
        Global.gPlayerData.Money5Time = 30;
        for (int i = 0; i < sends.Length; i++)
        {
            sendTime.SetValue(mgr, 0L);
            // Each single-field upload also carries the diamond count. A new value per send, 200
            // for the first up to 214 for the fifteenth, proves that this particular send arrived.
            Global.gPlayerData.iOwnDiamond = 200 + i;
            sends[i]();
            string diamond = (200 + i).ToString();
            Assert.True(TestGame.RunUntil(() => Login(id)["roledata"]["diamond"].ToString() == diamond));
        }
        // Money5Time, set to 30 before the loop, reaches the record as fiveEarningTime through the
        // last send.
        Assert.Equal("30", Login(id)["roledata"]["fiveEarningTime"].ToString());

        answers.Clear();
        ThirdPartNotifacation.SendClearServerData(ok, fail);
        Assert.True(TestGame.RunUntil(() => answers.Count == 1));
        Assert.False(Login(id)["roledata"].ContainsKey("diamond"));
    }

    [Fact]
    public void SignatureIsSha1OfSortedValuesKeyAndTimestamp()
    {
        // The input holds a string, a number, a null, a bool and an array, so each kind's text
        // form is checked.
        ArrayList result = Encryption.getEncryptionResults("{\"b\":\"x\",\"a\":10,\"c\":null,\"d\":true,\"e\":[1,\"y\"]}");
        string timestamp = result[0].ToString();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(long.Parse(timestamp), now - 5, now + 5);
        // Expected pieces: the null is dropped, 10 becomes "10", true becomes "True" and the array
        // keeps its JSON text. The sign key and the timestamp join them before sorting.
        List<string> parts = new List<string> { "x", "10", "True", "[1,\"y\"]", "YOUR_SIGN_KEY", timestamp };
        // The sort is ordinal, so character codes decide the order: "10" comes before "True",
        // which comes before "[1,\"y\"]", which comes before "x".
        parts.Sort(string.CompareOrdinal);
        // Hex of the SHA-1 over the UTF-8 concatenation, lowercased to match the game's result.
        string expected = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(string.Concat(parts)))).ToLowerInvariant();
        Assert.Equal(expected, result[1].ToString());
    }
}
