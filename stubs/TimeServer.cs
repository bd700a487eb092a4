// Replacement for the time server src/Menu.cs asks (http://cgi.im.qq.com/cgi-bin/cgi_svrtime):
// answers the local clock, with no network call. The WWW stand-in calls it.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class TimeServer
    {
        // The server's reply body, or null for an unknown host.
        public static string Answer(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Host != "cgi.im.qq.com") return null;
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
