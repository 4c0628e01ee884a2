// Stands in for the game's backend: answers option.do (by opType), enter.do and clear.do on
// 127.0.0.1 with the JSON the game reads, from what each player sent, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    public static class Server
    {
        // The key the game signs its requests with
        private const string SignKey = "YOUR_SIGN_KEY";

        private class Player
        {
            public JsonData roledata;
            public string playerName = "";
            public DateTime lastSeen;
        }

        private static readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
        private static readonly object m_Lock = new object();
        private static HttpListener m_Listener;

        /// <summary>Listens on 127.0.0.1:port and returns; requests are answered on a thread of its own.</summary>
        public static void Start(int port)
        {
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                string body = "";
                try
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    lock (m_Lock)
                    {
                        answer = Answer(context.Request.Url.AbsolutePath, JsonMapper.ToObject(body));
                    }
                }
                catch (Exception e)
                {
                    answer = Reply(State("error"), "fail", e.Message);
                }
                Console.WriteLine("GameServer " + context.Request.Url.AbsolutePath + " " + body + " -> " + answer);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Answer(string path, JsonData request)
        {
            if (!Signed(request))
            {
                return Reply(State("error"), "fail", "signature error");
            }
            string playerID = request["playerID"].ToString();
            if (path.EndsWith("/clear.do"))
            {
                m_Players.Remove(playerID);
                return Reply(State("success"));
            }
            Player player = GetPlayer(playerID);
            long offLineTime = (long)(DateTime.Now - player.lastSeen).TotalSeconds;
            player.lastSeen = DateTime.Now;
            if (path.EndsWith("/enter.do"))
            {
                // 无尽模式的开始时间
                player.roledata["endlessStartTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                JsonData result = State("success");
                result["time"] = player.roledata["endlessStartTime"];
                return Reply(result);
            }
            if (!path.EndsWith("/option.do"))
            {
                return Reply(State("error"), "fail", "unknown path " + path);
            }

            string opType = request.ContainsKey("opType") ? request["opType"].ToString() : "";
            switch (opType)
            {
                case "LOGIN":
                    {
                        if (player.playerName == "" && request.ContainsKey("playerName") && request["playerName"] != null)
                        {
                            player.playerName = request["playerName"].ToString();
                        }
                        JsonData result = new JsonData();
                        result["playerName"] = player.playerName;
                        result["contextID"] = playerID;
                        result["username"] = playerID;
                        result["offLineTime"] = offLineTime;
                        result["sign"] = player.roledata.ContainsKey("signTime") && player.roledata["signTime"].ToString() == Today() ? 1 : 0;
                        result["roledata"] = player.roledata;
                        return Reply(result);
                    }
                case "UP":
                    {
                        if (Level(request, "mapLevel") < Level(player.roledata, "mapLevel") || Level(request, "playerLevel") < Level(player.roledata, "playerLevel"))
                        {
                            JsonData result = State("fail");
                            result["roledata"] = player.roledata;
                            return Reply(result);
                        }
                        foreach (string key in request.Keys)
                        {
                            if (key != "opType" && key != "playerID" && key != "gameID" && key != "sync" && key != "timestamp" && key != "signature")
                            {
                                player.roledata[key] = request[key];
                            }
                        }
                        return Reply(State("success"));
                    }
                case "CHIP":
                    player.roledata["join_count"] = request["join_count"];
                    player.roledata["join_state"] = request["join_state"];
                    return Reply(State("success"));
                case "CALLBACK":
                    {
                        JsonData result = State("success");
                        result["offLineTime"] = offLineTime;
                        return Reply(result);
                    }
                case "RANK":
                    return Reply(Rank(playerID, (int)request["type"]));
                case "SIGN":
                    player.roledata["signTime"] = request["sign"].ToString() == "1" ? Today() : "";
                    return Reply(State("success"));
                case "RENAME":
                    {
                        player.playerName = request["playerName"].ToString();
                        JsonData result = State("success");
                        result["playerName"] = player.playerName;
                        return Reply(result);
                    }
                case "TOKEN":
                    player.roledata["token"] = request["token"].ToString();
                    return Reply(State("success"));
            }
            return Reply(State("error"), "fail", "unknown opType " + opType);
        }

        // RankType: 0 map level, 1 endless distance
        private static JsonData Rank(string playerID, int type)
        {
            string field = type == 1 ? "distanceMax" : "mapLevel";
            List<KeyValuePair<string, Player>> players = new List<KeyValuePair<string, Player>>(m_Players);
            players.Sort((a, b) => Value(b.Value.roledata, field).CompareTo(Value(a.Value.roledata, field)));
            JsonData rankList = new JsonData();
            rankList.SetJsonType(JsonType.Array);
            int myRank = 0;
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].Key == playerID)
                {
                    myRank = i + 1;
                }
                if (i < 50)
                {
                    JsonData item = new JsonData();
                    item["rank"] = i + 1;
                    item["playerID"] = players[i].Key;
                    item["playerName"] = players[i].Value.playerName;
                    item["score"] = Value(players[i].Value.roledata, field);
                    rankList.Add(item);
                }
            }
            JsonData result = State("success");
            result["type"] = type;
            result["myRank"] = myRank;
            result["rankList"] = rankList;
            return result;
        }

        private static string Today()
        {
            return DateTime.Today.ToString("yyyy-MM-dd");
        }

        private static Player GetPlayer(string playerID)
        {
            Player player;
            if (!m_Players.TryGetValue(playerID, out player))
            {
                player = new Player();
                player.lastSeen = DateTime.Now;
                player.roledata = new JsonData();
                player.roledata["mapLevel"] = 1;
                player.roledata["playerLevel"] = 1;
                m_Players[playerID] = player;
            }
            return player;
        }

        private static int Level(JsonData data, string key)
        {
            return (int)Value(data, key);
        }

        private static double Value(JsonData data, string key)
        {
            double value;
            if (data.ContainsKey(key) && data[key] != null && double.TryParse(data[key].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>SHA-1 of the sorted values (timestamp and signature left out), the key and the timestamp.</summary>
        private static bool Signed(JsonData request)
        {
            if (!request.ContainsKey("timestamp") || !request.ContainsKey("signature") || request["timestamp"] == null || request["signature"] == null)
            {
                return false;
            }
            List<string> values = new List<string>();
            foreach (string key in request.Keys)
            {
                JsonData value = request[key];
                if (key == "timestamp" || key == "signature" || value == null)
                {
                    continue;
                }
                values.Add(value.IsObject ? JsonMapper.ToJson(value) : value.ToString());
            }
            string timestamp = request["timestamp"].ToString();
            values.Add(SignKey);
            values.Add(timestamp);
            values.Sort(string.CompareOrdinal);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in SHA1.HashData(Encoding.UTF8.GetBytes(string.Join("", values))))
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString() == request["signature"].ToString();
        }

        private static JsonData State(string state)
        {
            JsonData result = new JsonData();
            result["STATE"] = state;
            return result;
        }

        private static string Reply(JsonData result, string response = "success", string desc = "")
        {
            JsonData reply = new JsonData();
            reply["result"] = result;
            reply["response"] = response;
            reply["desc"] = desc;
            return reply.ToJson();
        }
    }
}
