// Stand-in for the UniWebView plug-in's message: a "scheme://path?key=value&..." URL sent by the
// page, split into its parts (values unescaped).
using System;
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        RawMessage = rawMessage;
        Args = new Dictionary<string, string>();
        string rest = rawMessage ?? string.Empty;
        int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            rest = rest.Substring(schemeEnd + 3);
        }
        int queryStart = rest.IndexOf('?');
        string query = queryStart >= 0 ? rest.Substring(queryStart + 1) : string.Empty;
        Path = Uri.UnescapeDataString((queryStart >= 0 ? rest.Substring(0, queryStart) : rest).TrimEnd('/'));
        foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            Args[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
        }
    }
}
