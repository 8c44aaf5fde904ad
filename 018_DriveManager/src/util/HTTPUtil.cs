using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace DriveManager.util
{
    public class HTTPUtil
    {
        /// <summary>POSTs the form and returns the reply decoded as UTF-8</summary>
        public static string postDataResultString(string url, NameValueCollection form)
        {
            using (WebClient client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.UploadValues(url, form));
            }
        }
    }
}
