using LitJson;

public static class JsonDataExtensions
{
    // LitJson 0.19 names it ContainsKey
    public static bool Contains(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }
}
