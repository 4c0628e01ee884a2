using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Local saves (a JSON file per class in Application.persistentDataPath) and the device's country.
    /// </summary>
    public class StorageTool
    {
        public static string g_Country;

        public static string CountryCode()
        {
            if (string.IsNullOrEmpty(g_Country))
            {
                g_Country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            return g_Country;
        }

        private static string GetLocalPath(Type type)
        {
            return Path.Combine(Application.persistentDataPath, type.Name + ".json");
        }

        public static void SaveClassToLocal<T>(T obj)
        {
            string path = GetLocalPath(typeof(T));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(obj));
        }

        /// <summary>
        /// Reads the save into obj; with no save obj stays as it is. Throws on a save that cannot be read.
        /// </summary>
        public static void LoadClassFromLocal<T>(ref T obj)
        {
            string path = GetLocalPath(typeof(T));
            if (!File.Exists(path))
            {
                return;
            }
            JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
            // LitJson writes int keys as strings but reads only string-keyed dictionaries, so those
            // fields are taken out and read here.
            Dictionary<FieldInfo, JsonData> intKeyDics = new Dictionary<FieldInfo, JsonData>();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)
                    && field.FieldType.GetGenericArguments()[0] == typeof(int) && data.ContainsKey(field.Name))
                {
                    intKeyDics[field] = data[field.Name];
                    ((IDictionary)data).Remove(field.Name);
                }
            }
            T loaded = JsonMapper.ToObject<T>(data.ToJson());
            foreach (KeyValuePair<FieldInfo, JsonData> pair in intKeyDics)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                Type stringKeyType = typeof(Dictionary<,>).MakeGenericType(typeof(string), pair.Key.FieldType.GetGenericArguments()[1]);
                IDictionary stringKeyDic = (IDictionary)JsonMapper.ToObject(pair.Value.ToJson(), stringKeyType);
                IDictionary dic = (IDictionary)Activator.CreateInstance(pair.Key.FieldType);
                foreach (DictionaryEntry entry in stringKeyDic)
                {
                    dic.Add(int.Parse((string)entry.Key, CultureInfo.InvariantCulture), entry.Value);
                }
                pair.Key.SetValue(loaded, dic);
            }
            obj = loaded;
        }
    }
}
