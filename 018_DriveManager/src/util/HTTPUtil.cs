using System.Collections.Specialized;
using OnlineUpdate.util;

namespace DriveManager.util
{
    public class HTTPUtil
    {
        /// <summary>POSTs the form and returns the reply decoded as UTF-8</summary>
        public static string postDataResultString(string url, NameValueCollection form)
        {
            return new HTTP().downloadString(url, form);
        }
    }
}
