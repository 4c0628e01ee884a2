/*
 * Drives the booted game through level, AI-match and endless races and checks the road grids that
 * are laid, where their pieces sit, the scene colour, weather and car speed, and the progress kept
 * in memory, on disk and on the server when a race ends. Every test first calls TestGame.Boot so
 * the singletons, data folder and device id are new. A race is then started through RaceMgr.Inst,
 * and its MapCreator and RoadGrids are read. The helpers read scene colour rows to compare against
 * the material and sky colours, and Die ends a race by dropping the player car.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Scales the 0–255 ground channels of scene colour row id to 0–1. For example, a groundR of
    /// 255 gives r = 1. The level and AI-match checks pass alpha 0, and the endless checks keep the
    /// default of 1.
    /// </summary>
    static Color Ground(int id, float a = 1)
    {
        SceneColorDesc d = Game.TableMgr.GetInstance().GetSceneColorDesc(id);
        return new Color(d.groundR / 255f, d.groundG / 255f, d.groundB / 255f, a);
    }

    /// <summary>
    /// Tries only rows 0, 1 and 2 and returns the first whose scaled sky RGB equals the vector,
    /// with w at 0 from the three-argument constructor. It returns -1 when none match, so the
    /// endless test needs a starting row of at most 1 for skyId + 1 to be found.
    /// </summary>
    static int SkyId(Vector4 sky)
    {
        for (int id = 0; id < 3; id++)
        {
            SceneColorDesc d = Game.TableMgr.GetInstance().GetSceneColorDesc(id);
            if (sky == new Vector4(d.R / 255f, d.G / 255f, d.B / 255f)) return id;
        }
        return -1;
    }

    static Color BottomColor()
    {
        return GameObject.Find("SceneBottom").GetComponentInChildren<MeshRenderer>().material.GetColor("_Color");
    }

    static void Die()
    {
        // Dropping the car 20 units is expected to end the race within 5 frames. The result of
        // RunUntil is ignored here, so callers that depend on it assert IsPlaying themselves.
        CarMgr.GetInstance().PlayerCar.transform.position += new Vector3(0, -20, 0);
        TestGame.RunUntil(() => !RaceMgr.Inst.IsPlaying, 5);
    }

    [Fact]
    public void LevelMapIsLaidFromTheTablesWithTurnsAndFinish_AndTakenDown()
    {
        TestGame.Boot();
        // A finish piece of two meshes is placed once.
        GameObject part = new GameObject("part");
        part.AddComponent<MeshRenderer>();
        // Parents an extra MeshRenderer child under the loaded finish prefab before the level
        // starts, so the finish has two meshes when it is placed.
        part.transform.parent = Resources.Load<GameObject>("Road/zhongdian").transform;
        RaceMgr.Inst.StartLevel(1);
        MapCreatorBase map = RaceMgr.Inst.CurRaceMode.MapCreator;
        List<MapGrid> grids = RaceMgr.Inst.RoadGrids;
        // Road 1: groups 1|2|3 = grids 1,2 | 3,4 | 5,3, then the finish
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 3 }, grids.Take(6).Select(g => g.gridId));
        // The array has seven entries, so exactly seven grids are laid: three two-grid groups
        // counting 0,1, then the finish grid with index 2.
        Assert.Equal(new[] { 0, 1, 0, 1, 0, 1, 2 }, grids.Select(g => g.groupInnerIndex));
        // Expected corners step by (-4,-40), (-8,-22), (-30,0), (-16,-6) and (-8,-16). Each grid's
        // computed position and its road piece's world position must both match, and each piece is
        // named after its grid's index.
        Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(-4, 0, -40), new Vector3(-12, 0, -62),
            new Vector3(-42, 0, -62), new Vector3(-58, 0, -68), new Vector3(-66, 0, -84) };
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(corners[i], grids[i].position());
            Assert.Equal(corners[i], grids[i].roadTrans.position);
            Assert.Equal(grids[i].index.ToString(), grids[i].roadTrans.name);
        }
        // Auto points 0, 1 and 2 give corners 1, 3 and 4, so corner 2 is not an auto point.
        Assert.Equal(new Vector3(-4, 0, -40), map.GetNextAutoPoint(0));
        Assert.Equal(new Vector3(-42, 0, -62), map.GetNextAutoPoint(1));
        Assert.Equal(new Vector3(-58, 0, -68), map.GetNextAutoPoint(2));
        Transform finish = grids[6].roadTrans;
        Assert.NotNull(finish.GetComponent<RoadFinish>());
        // The finish sits 30 units along -x and 2 along +z from the last corner at (-66,0,-84).
        Assert.Equal(new Vector3(-96, 0, -82), finish.position);
        Assert.Equal(new Vector3(-6, 0, -3), CarMgr.GetInstance().PlayerCar.transform.position);
        Assert.Equal(2, WeatherMgr.GetInstance().CurWeather);
        Assert.Equal(15f, CarMgr.GetInstance().PlayerCarMaxSpeed);
        Assert.Equal(Ground(0, 0), BottomColor());
        TestGame.Run(1);
        // No game-main UI exists while racing. After EndRace(false) and one frame, that UI
        // appears, every piece is deactivated and the player car is gone.
        Assert.Null(GameObject.Find("UIGameMain"));

        RaceMgr.Inst.EndRace(false);
        TestGame.Run(1);
        Assert.NotNull(GameObject.Find("UIGameMain"));
        Assert.All(grids, g => Assert.False(g.roadTrans.gameObject.activeSelf));
        Assert.Null(CarMgr.GetInstance().PlayerCar);

        // The AI match lays MatchRoad 1 (groups 1|3|2|4) and its AI cars read its RoadDesc
        RaceMgr.Inst.StartAIMatch(1);
        // The grid ids of groups 1, 3, 2 and 4 in that order: 1,2 | 5,3 | 3,4 | 2,5.
        Assert.Equal(new[] { 1, 2, 5, 3, 3, 4, 2, 5 }, RaceMgr.Inst.RoadGrids.Take(8).Select(g => g.gridId));
        Assert.Equal(Ground(2, 0), BottomColor());
        Assert.NotNull(GameObject.Find("AICar0"));
        // The pieces are re-used
        Assert.Same(finish.gameObject, RaceMgr.Inst.RoadGrids.Last().roadTrans.gameObject);
    }

    [Fact]
    public void EndlessMapGrowsAheadFreesBehindSwitchesRegions_AndReviveLaysPadAndKeptGrids()
    {
        TestGame.Boot();
        RaceMgr.Inst.StartEndless();
        MapCreatorBase map = RaceMgr.Inst.CurRaceMode.MapCreator;
        CarMgr cars = CarMgr.GetInstance();
        // More than 150 units of road are already laid before the first frame.
        Assert.True(map.CurTotalLength > 150);
        int skyId = SkyId(WeatherMgr.GetInstance().CurSkyColor);
        Assert.InRange(skyId, 0, 1);
        Assert.Equal(2, WeatherMgr.GetInstance().CurWeather);
        Assert.Equal(15f, cars.PlayerCarMaxSpeed);
        Assert.Equal(Ground(skyId), BottomColor());

        MapGrid head = RaceMgr.Inst.RoadGrids[0];
        Transform headRoad = head.roadTrans;
        float switchedAt = -1;
        while (cars.GetCarRunLength() < 900)
        {
            List<MapGrid> laid = RaceMgr.Inst.RoadGrids;
            // Moving the car next to the third-to-last grid raises the run length, which forces
            // the creator to lay more road ahead on its next working frame.
            cars.PlayerCar.transform.position = laid[laid.Count - 3].position() + new Vector3(-1, 0, -1);
            // The map creator works every 100th frame
            TestGame.Run(1);
            TestGame.RunUntil(() => Time.frameCount % 100 == 0, 100);
            TestGame.Run(1);
            // After each working frame, more than 148 units of road must still lie ahead of the
            // car.
            Assert.True(map.CurTotalLength - cars.GetCarRunLength() > 148);
            // Records the run length the first time weather 4 appears, which marks entry into
            // region 2.
            if (switchedAt < 0 && WeatherMgr.GetInstance().CurWeather == 4) switchedAt = cars.GetCurRunLength();
        }
        // Region 1 is 500 long; region 2 has weather 4, speed 18 and the next scene colour
        Assert.InRange(switchedAt, 500, 900);
        Assert.Equal(18f, cars.PlayerCarMaxSpeed);
        Assert.Equal(skyId + 1, SkyId(WeatherMgr.GetInstance().CurSkyColor));
        Assert.Equal(Ground(skyId + 1), BottomColor());
        // The first grid has been freed from the list during the run.
        Assert.DoesNotContain(head, RaceMgr.Inst.RoadGrids);
        // Its piece went back to the pool, free or re-used by a grid laid since
        Assert.True(!headRoad.gameObject.activeSelf || headRoad.name != head.index.ToString());

        // The revive path is: note the distance, die, then RenewEndless, which lays a pad grid
        // followed by the grids that were kept.
        float deadAt = cars.GetCarRunLength();
        Die();
        Assert.False(RaceMgr.Inst.IsPlaying);
        RaceMgr.Inst.RenewEndless();
        List<MapGrid> grids = RaceMgr.Inst.RoadGrids;
        MapGrid pad = grids[0];
        // The pad is told apart by groupInnerIndex -1, and it faces forward.
        Assert.Equal(-1, pad.groupInnerIndex);
        Assert.Equal(E_MapGridDir.Forward, pad.dir);
        Assert.All(grids, g => Assert.True(g.roadTrans.gameObject.activeSelf && g.roadTrans.position == g.position()));
        Assert.All(grids, g => Assert.True(g.groupIndex >= pad.groupIndex));
        // The car is placed half the pad's width along -x and OriginLength along z from the pad.
        // Its run length must stay within 60 units of where it died.
        Assert.Equal(pad.position() + new Vector3(-pad.width / 2, 0, GameDefine.OriginLength), cars.PlayerCar.transform.position);
        Assert.InRange(cars.GetCarRunLength(), deadAt - 60, deadAt + 60);
        // Region 2's weather and speed survive the revive, and play goes on for 100 more frames.
        Assert.Equal(4, WeatherMgr.GetInstance().CurWeather);
        Assert.Equal(18f, cars.PlayerCarMaxSpeed);
        Assert.True(RaceMgr.Inst.IsPlaying);
        TestGame.Run(100);
        Assert.True(RaceMgr.Inst.IsPlaying);
    }

    static JsonData ServerRecord(string id)
    {
        // Logs in as the given device through BackendTests.Login and returns the roledata node of
        // the answer.
        return BackendTests.Login(id)["roledata"];
    }

    static void LetUploadThrough()
    {
        // Zeroes ServerMgr's private m_CurSendTime by reflection. The value is the long 0L because
        // FieldInfo.SetValue does not widen a boxed int.
        typeof(ServerMgr).GetField("m_CurSendTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ServerMgr.GetInstance(), 0L);
    }

    static PlayerData Saved()
    {
        // Reads PlayerData back from local storage into a new instance, so the checks see what was
        // saved rather than the in-memory Global.gPlayerData.
        PlayerData saved = new PlayerData();
        Tools.StorageTool.LoadClassFromLocal(ref saved);
        return saved;
    }

    [Fact]
    public void RaceEndWritesSavesAndUploadsTheProgress()
    {
        TestGame.Boot();
        string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
        // Waits until the server record for this device holds a carInfoList key before racing.
        Assert.True(TestGame.RunUntil(() => ServerRecord(id).ContainsKey("carInfoList")));
        PlayerData data = Global.gPlayerData;

        // The player's car meets the finish piece
        RaceMgr.Inst.StartLevel(1);
        GameObject finish = RaceMgr.Inst.RoadGrids.Last().roadTrans.gameObject;
        CarControl car = CarMgr.GetInstance().PlayerCar;
        // Thirty frames of 0.05 s give 1.5 s, which is why FinishTime must exceed 0.9. The finish
        // is then hit by sending OnCollisionEnter with a Collision built on the finish object.
        TestGame.Run(30);
        LetUploadThrough();
        car.gameObject.SendMessage("OnCollisionEnter", new Collision(finish));
        TestGame.RunUntil(() => !RaceMgr.Inst.IsPlaying, 5);
        // The race time stops
        float time = car.FinishTime;
        Assert.True(time > 0.9f);
        TestGame.Run(5);
        Assert.Equal(time, car.FinishTime);
        // Winning level 1 raises IMapLevel to 2 in memory, on disk and, after the upload, on the
        // server.
        Assert.Equal(2, data.IMapLevel);
        Assert.Equal(2, Saved().IMapLevel);
        Assert.True(TestGame.RunUntil(() => ServerRecord(id)["mapLevel"].ToString() == "2"));
        // A level lost or replayed lower does not lower it
        RaceMgr.Inst.StartLevel(1);
        Die();
        Assert.Equal(2, data.IMapLevel);

        RaceMgr.Inst.StartAIMatch(1);
        CarMgr.GetInstance().PlayerCar.gameObject.SendMessage("OnCollisionEnter", new Collision(RaceMgr.Inst.RoadGrids.Last().roadTrans.gameObject));
        TestGame.RunUntil(() => !RaceMgr.Inst.IsPlaying, 5);
        // Winning the AI match raises only IMatchMapLevel, and IMapLevel stays at 2.
        Assert.Equal(2, data.IMatchMapLevel);
        Assert.Equal(2, data.IMapLevel);

        // Endless: the best distance and the run count; a revived run counts once
        LetUploadThrough();
        RaceMgr.Inst.StartEndless();
        // Moving the car 40 units along -z before dying gives a best distance of 40 to 45.
        CarMgr.GetInstance().PlayerCar.transform.position += new Vector3(0, 0, -40);
        Die();
        float run = data.iMaxEndlessDistance;
        Assert.InRange(run, 40, 45);
        Assert.Equal(1, data.iCurEndlessNum);
        Assert.Equal(1, Saved().iCurEndlessNum);
        Assert.True(TestGame.RunUntil(() => ServerRecord(id)["distanceRaceNum"].ToString() == "1"));
        Assert.Equal((double)run, (double)ServerRecord(id)["distanceMax"], 3);
        // A revived run adds no count. A second new, shorter run raises the count to 2 and leaves
        // the best distance unchanged.
        RaceMgr.Inst.RenewEndless();
        Die();
        Assert.Equal(1, data.iCurEndlessNum);
        run = data.iMaxEndlessDistance;
        RaceMgr.Inst.StartEndless();
        Die();
        Assert.Equal(2, data.iCurEndlessNum);
        Assert.Equal(run, data.iMaxEndlessDistance);
    }
}
