using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

public static class Encryption
{
    /// <summary>
    /// data must be a JSON object. Its top-level values (objects and arrays as JSON text), the key and
    /// the Unix-seconds timestamp are sorted ordinally, joined and hashed with SHA-1, so field order
    /// does not change the sign.
    /// Returns [timestamp, sign].
    /// </summary>
    public static ArrayList getEncryptionResults(string data)
    {
        string key = "YOUR_SIGN_KEY";
        string secTimestamp = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();

        JsonData jd = JsonMapper.ToObject(data);
        List<string> maplist = new List<string>();
        var jsonString = string.Empty;
        ICollection values = ((IDictionary)jd).Values;
        for (int i = 0; i < values.Count; i++)
        {
            JsonData pair = jd[i];
            // Null values are left out of the signed string.
            if (pair != null)
            {
                if (pair.IsObject || pair.IsArray)
                {
                    jsonString = JsonMapper.ToJson(pair);
                }
                else
                {
                    jsonString = pair.ToString();
                }
                maplist.Add(jsonString);
            }
        }

        maplist.Add(key);
        maplist.Add(secTimestamp);
        maplist.Sort(string.CompareOrdinal);
        string str = string.Join("", maplist.ToArray());
        string sign = Sha1(str);

        ArrayList arr = new ArrayList();
        arr.Add(secTimestamp);
        arr.Add(sign);
        return arr;
    }

    public static string Sha1(this string str)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(str);
        byte[] result;
        using (SHA1 sha1 = SHA1.Create())
        {
            result = sha1.ComputeHash(bytes);
        }
        // 这里必须按照这种方式转化成字符串，如果用string默认的toString方式将会出错
        StringBuilder sb = new StringBuilder();
        foreach (byte b in result)
        {
            // Two lowercase hex digits per byte, giving 40 characters.
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
