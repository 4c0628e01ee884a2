/*
 * Loads every tab-separated config table from Resources in LoadConfig, into id-keyed dictionaries
 * or lists in file order, and serves rows through getters. The first line of each table is skipped
 * as column names. Cells are parsed by position with the invariant culture, so a malformed cell
 * throws and stops loading. Dictionary getters log an error and return a default row for an
 * unknown id. After loading, LoadConfig marks the tables loaded on ServerMgr, runs the callback,
 * and only then handles login data that arrived earlier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 配置表：Resources/Config/下以Tab分隔的文本，第一行为列名
    /// </summary>
    public class TableMgr
    {
        /// <summary>
        /// Table "Road" loads from Resources/Config/Road.
        /// </summary>
        private const string cfg_ConfigPath = "Config/";

        /// <summary>
        /// Road and MatchRoad share one row layout and reader but are kept apart.
        /// </summary>
        private Dictionary<int, RoadDesc> m_RoadDic;
        private Dictionary<int, RoadDesc> m_MatchRoadDic;
        private Dictionary<int, GridGroupDesc> m_GridGroupDic;
        private Dictionary<int, GridDesc> m_GridDic;
        private Dictionary<int, SceneColorDesc> m_SceneColorDic;
        private Dictionary<int, TaskDesc> m_TaskDic;
        private Dictionary<int, UserLevelDataDesc> m_UserLevelDataDic;
        private Dictionary<int, CarDesc> m_CarDic;
        private Dictionary<int, CarAILevelDesc> m_CarAILevelDic;
        /// <summary>
        /// CarModel rows are looked up by scanning this list, so the first row with a given id
        /// wins.
        /// </summary>
        private List<CarModelDesc> m_CarModelList;
        private List<SceneObjDesc> m_SceneObjList;
        private List<EndlessDesc> m_EndlessList;
        private List<ShopItemDesc> m_ShopItemList;

        #region 单例
        private static TableMgr g_Instance;
        /// <summary>
        /// Created on first use. LoadConfig must run before any getter, or the collections are
        /// still null.
        /// </summary>
        public static TableMgr GetInstance()
        {
            if (g_Instance == null)
            {
                g_Instance = new TableMgr();
            }
            return g_Instance;
        }
        #endregion

        public void LoadConfig(Action callback)
        {
            // Each table gets a new collection, so calling LoadConfig again rebuilds the tables
            // instead of merging into them.
            m_RoadDic = new Dictionary<int, RoadDesc>();
            foreach (string line in LoadTable("Road"))
            {
                RoadDesc desc = ReadRoadDesc(line);
                // Assigns through the indexer, so a repeated id keeps the last row instead of
                // throwing as Add would.
                m_RoadDic[desc.ID] = desc;
            }
            m_MatchRoadDic = new Dictionary<int, RoadDesc>();
            foreach (string line in LoadTable("MatchRoad"))
            {
                RoadDesc desc = ReadRoadDesc(line);
                m_MatchRoadDic[desc.ID] = desc;
            }
            m_GridGroupDic = new Dictionary<int, GridGroupDesc>();
            foreach (string line in LoadTable("GridGroup"))
            {
                string[] cols = line.Split('\t');
                GridGroupDesc desc = new GridGroupDesc();
                desc.ID = ToInt(cols[0]);
                // Copied into a new List<int>, so the row owns its block id list.
                desc.blocks = new List<int>(Util.Str2IntArray(cols[1], '|'));
                m_GridGroupDic[desc.ID] = desc;
            }
            m_GridDic = new Dictionary<int, GridDesc>();
            foreach (string line in LoadTable("Grid"))
            {
                string[] cols = line.Split('\t');
                GridDesc desc = new GridDesc();
                desc.ID = ToInt(cols[0]);
                desc.resId = ToInt(cols[1]);
                desc.dir = ToInt(cols[2]);
                desc.width = ToFloat(cols[3]);
                desc.length = ToFloat(cols[4]);
                desc.height = ToFloat(cols[5]);
                desc.align = ToInt(cols[6]);
                desc.liftHeight = ToFloat(cols[7]);
                m_GridDic[desc.ID] = desc;
            }
            m_SceneColorDic = new Dictionary<int, SceneColorDesc>();
            foreach (string line in LoadTable("SceneColor"))
            {
                string[] cols = line.Split('\t');
                SceneColorDesc desc = new SceneColorDesc();
                desc.ID = ToInt(cols[0]);
                desc.R = ToInt(cols[1]);
                desc.G = ToInt(cols[2]);
                desc.B = ToInt(cols[3]);
                desc.groundR = ToInt(cols[4]);
                desc.groundG = ToInt(cols[5]);
                desc.groundB = ToInt(cols[6]);
                m_SceneColorDic[desc.ID] = desc;
            }
            m_CarModelList = new List<CarModelDesc>();
            foreach (string line in LoadTable("CarModel"))
            {
                string[] cols = line.Split('\t');
                CarModelDesc desc = new CarModelDesc();
                desc.id = ToInt(cols[0]);
                desc.openCondition = ToInt(cols[1]);
                desc.openValue = ToInt(cols[2]);
                desc.model = cols[3];
                desc.attType = Util.Str2IntArray(cols[4], '|');
                desc.attValue = Util.Str2IntArray(cols[5], '|');
                m_CarModelList.Add(desc);
            }
            m_TaskDic = new Dictionary<int, TaskDesc>();
            foreach (string line in LoadTable("Task"))
            {
                string[] cols = line.Split('\t');
                TaskDesc desc = new TaskDesc();
                desc.task_id = ToInt(cols[0]);
                desc.task_type = ToInt(cols[1]);
                desc.task_subtype = ToInt(cols[2]);
                desc.complete_condition = cols[3];
                m_TaskDic[desc.task_id] = desc;
            }
            m_UserLevelDataDic = new Dictionary<int, UserLevelDataDesc>();
            foreach (string line in LoadTable("UserLevelData"))
            {
                string[] cols = line.Split('\t');
                UserLevelDataDesc desc = new UserLevelDataDesc();
                desc.level = ToInt(cols[0]);
                desc.max_plane = ToInt(cols[1]);
                m_UserLevelDataDic[desc.level] = desc;
            }
            m_CarDic = new Dictionary<int, CarDesc>();
            foreach (string line in LoadTable("Car"))
            {
                string[] cols = line.Split('\t');
                CarDesc desc = new CarDesc();
                desc.ID = ToInt(cols[0]);
                desc.icon = cols[1];
                desc.model = cols[2];
                desc.speed = ToFloat(cols[3]);
                desc.drift = ToFloat(cols[4]);
                // Earnings are parsed as decimal, matching the decimal money sums in PowerUpMgr
                // and PlayerData.
                desc.earnings = decimal.Parse(cols[5], CultureInfo.InvariantCulture);
                m_CarDic[desc.ID] = desc;
            }
            m_CarAILevelDic = new Dictionary<int, CarAILevelDesc>();
            foreach (string line in LoadTable("CarAILevel"))
            {
                string[] cols = line.Split('\t');
                CarAILevelDesc desc = new CarAILevelDesc();
                desc.ID = ToInt(cols[0]);
                desc.szRandom = cols[1];
                desc.Aispeed = ToFloat(cols[2]);
                // Runs after szRandom is assigned and before the row is stored, so the stored row
                // is the one it prepared.
                desc.BuildRandomDict();
                m_CarAILevelDic[desc.ID] = desc;
            }
            m_SceneObjList = new List<SceneObjDesc>();
            foreach (string line in LoadTable("SceneObj"))
            {
                // Rows keep file order; SceneObjMgr scans this list and matches rows by
                // GridGroupID.
                m_SceneObjList.Add(ReadSceneObjDesc(line));
            }
            m_EndlessList = new List<EndlessDesc>();
            foreach (string line in LoadTable("Endless"))
            {
                string[] cols = line.Split('\t');
                EndlessDesc desc = new EndlessDesc();
                desc.ID = ToInt(cols[0]);
                desc.range = ToInt(cols[1]);
                desc.groupLeft = cols[2];
                desc.groupRight = cols[3];
                desc.speed = ToFloat(cols[4]);
                desc.addSpeed = ToFloat(cols[5]);
                desc.weather = ToInt(cols[6]);
                desc.sceneColor = ToInt(cols[7]);
                // The raw group strings stay in the row next to the lists built from them.
                desc.groupLeftList = EndlessDesc.MakeGroupList(desc.groupLeft);
                desc.groupRightList = EndlessDesc.MakeGroupList(desc.groupRight);
                m_EndlessList.Add(desc);
            }
            m_ShopItemList = new List<ShopItemDesc>();
            foreach (string line in LoadTable("ShopItem"))
            {
                string[] cols = line.Split('\t');
                ShopItemDesc desc = new ShopItemDesc();
                desc.id = ToInt(cols[0]);
                desc.level = ToInt(cols[1]);
                // Cast straight to the enum: 0 is Add and 1 is Discount. Other numbers give values
                // with no name.
                desc.effectType = (ShopItemEffectType)ToInt(cols[2]);
                m_ShopItemList.Add(desc);
            }
            Debugger.Log("TableMgr load config done");

            // Set before the callback, so anything the callback triggers already sees it true.
            ServerMgr.GetInstance().IsLoadingTables = true;
            if (callback != null)
            {
                callback();
            }
            // 登录先返回时，由配表加载完成来处理服务器数据（在回调读取玩家数据之后）
            if (!ServerMgr.GetInstance().IsJudgeData && ServerMgr.GetInstance().LoginData != null)
            {
                // IsJudgeData is set first, so a second LoadConfig call does not judge the same
                // login data again.
                ServerMgr.GetInstance().IsJudgeData = true;
                ServerMgr.GetInstance().JudgeServerData();
            }
        }

        // Road与MatchRoad同列
        private static RoadDesc ReadRoadDesc(string line)
        {
            // A row with fewer than eight columns throws IndexOutOfRangeException and aborts
            // LoadConfig.
            string[] cols = line.Split('\t');
            RoadDesc desc = new RoadDesc();
            desc.ID = ToInt(cols[0]);
            desc.weatherID = ToInt(cols[1]);
            desc.speedmax = ToFloat(cols[2]);
            desc.blocks = new List<int>(Util.Str2IntArray(cols[3], '|'));
            desc.sceneColor = ToInt(cols[4]);
            desc.style = ToInt(cols[5]);
            desc.speedAddPercent = ToFloat(cols[6]);
            desc.speedSubPercent = ToFloat(cols[7]);
            return desc;
        }

        /// <summary>
        /// SceneObj表的一行，列与SceneObjDesc.ConvertToTableLine相同；Param取自szParam（金币、钻石、广告币的数量）
        /// </summary>
        public static SceneObjDesc ReadSceneObjDesc(string line)
        {
            string[] cols = line.Split('\t');
            SceneObjDesc desc = new SceneObjDesc();
            desc.ID = ToInt(cols[0]);
            desc.Name = cols[1];
            desc.Dis = ToFloat(cols[2]);
            desc.Type = ToInt(cols[3]);
            desc.szParam = cols[4];
            // Param is parsed from the text while szParam keeps the raw cell.
            desc.Param = Util.Str2Int(desc.szParam);
            // Position and angle cells are written as x|y|z; "0|1.5|2" gives (0, 1.5, 2).
            desc.RelativePos = ToVector3(cols[5]);
            desc.RelativeAngle = ToVector3(cols[6]);
            desc.GridGroupID = ToInt(cols[7]);
            return desc;
        }

        /// <summary>
        /// 读表：跳过第一行列名与空行
        /// </summary>
        public static List<string> LoadTable(string name)
        {
            List<string> lines = new List<string>();
            TextAsset asset = Resources.Load<TextAsset>(cfg_ConfigPath + name);
            if (asset == null)
            {
                Debugger.LogError("Config table not found: {0}", name);
                // A missing table yields an empty list. Its collection stays empty and later
                // getters log unknown ids.
                return lines;
            }
            // Splitting on '\n' and trimming '\r' reads both LF and CRLF files.
            string[] all = asset.text.Split('\n');
            // Starts at 1 to skip the column-name row.
            for (int i = 1; i < all.Length; i++)
            {
                string line = all[i].TrimEnd('\r');
                // Blank lines, such as the one after a trailing newline, are skipped. A line of
                // only spaces or tabs is kept and will fail to parse.
                if (line != string.Empty)
                {
                    lines.Add(line);
                }
            }
            return lines;
        }

        private static int ToInt(string s)
        {
            // Throws FormatException on an empty or non-numeric cell.
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        private static float ToFloat(string s)
        {
            // The invariant culture always reads "1.5" as 1.5, even on a device whose locale uses
            // a decimal comma.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static Vector3 ToVector3(string s)
        {
            string[] xyz = s.Split('|');
            // Needs three '|'-separated parts; fewer throw IndexOutOfRangeException.
            return new Vector3(ToFloat(xyz[0]), ToFloat(xyz[1]), ToFloat(xyz[2]));
        }

        public RoadDesc GetRoadDesc(int id)
        {
            return GetDesc(m_RoadDic, id, "Road");
        }

        public RoadDesc GetMatchRoadDesc(int id)
        {
            return GetDesc(m_MatchRoadDic, id, "MatchRoad");
        }

        public GridGroupDesc GetGridGroupDesc(int id)
        {
            return GetDesc(m_GridGroupDic, id, "GridGroup");
        }

        public GridDesc GetGridDesc(int id)
        {
            return GetDesc(m_GridDic, id, "Grid");
        }

        public SceneColorDesc GetSceneColorDesc(int id)
        {
            return GetDesc(m_SceneColorDic, id, "SceneColor");
        }

        public TaskDesc GetTaskDesc(int id)
        {
            return GetDesc(m_TaskDic, id, "Task");
        }

        public UserLevelDataDesc GetUserLevelDataDesc(int level)
        {
            return GetDesc(m_UserLevelDataDic, level, "UserLevelData");
        }

        public CarDesc GetCarDesc(int id)
        {
            return GetDesc(m_CarDic, id, "Car");
        }

        public CarAILevelDesc GetCarAILevelDesc(int id)
        {
            return GetDesc(m_CarAILevelDic, id, "CarAILevel");
        }

        public CarModelDesc GetCarModelDesc(int id)
        {
            // With no matching id, Find returns default(CarModelDesc) and logs no error, unlike
            // the dictionary getters.
            return m_CarModelList.Find((CarModelDesc it) => { return it.id == id; });
        }

        public List<CarModelDesc> GetCarModelDescList()
        {
            // Returns the loaded list itself, so a caller's changes alter the table for everyone.
            return m_CarModelList;
        }

        public List<SceneObjDesc> GetSceneObjDescList()
        {
            return m_SceneObjList;
        }

        public List<EndlessDesc> GetEndlessDescList()
        {
            return m_EndlessList;
        }

        public List<ShopItemDesc> GetShopItemDescList()
        {
            return m_ShopItemList;
        }

        private T GetDesc<T>(Dictionary<int, T> dic, int id, string name)
        {
            T desc;
            // On a miss, TryGetValue sets desc to default(T). Callers get an empty row instead of
            // an exception and must not read its fields as table data.
            if (!dic.TryGetValue(id, out desc))
            {
                Debugger.LogError("{0} table has no id {1}", name, id);
            }
            return desc;
        }
    }
}
