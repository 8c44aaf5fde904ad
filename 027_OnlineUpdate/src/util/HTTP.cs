using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Text;

namespace OnlineUpdate.util
{
    public class HTTPEventArgs : EventArgs
    {
        public long BytesReceived { get; internal set; }
        // -1 when the server sends no length.
        public long TotalBytes { get; internal set; }
        public bool Cancel { get; set; }
    }

    // Posts the form values to the url and reads the answer, reporting the progress; a listener
    // that sets Cancel stops the transfer with an OperationCanceledException.
    public class HTTP
    {
        private static readonly HttpClient client = new HttpClient();

        public event EventHandler<HTTPEventArgs> TransferProgressChanged;

        public string downloadString(string url, NameValueCollection values)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(downloadData(url, values)), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public byte[] downloadData(string url, NameValueCollection values)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            foreach (string key in values.AllKeys)
            {
                form.Add(new KeyValuePair<string, string>(key, values[key]));
            }
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new FormUrlEncodedContent(form);
            using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                HTTPEventArgs args = new HTTPEventArgs();
                args.TotalBytes = response.Content.Headers.ContentLength ?? -1;
                MemoryStream data = new MemoryStream();
                Stream stream = response.Content.ReadAsStream();
                byte[] buffer = new byte[8192];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    data.Write(buffer, 0, read);
                    args.BytesReceived = data.Length;
                    if (TransferProgressChanged != null)
                    {
                        TransferProgressChanged(this, args);
                    }
                    if (args.Cancel)
                    {
                        throw new OperationCanceledException("Transfer canceled");
                    }
                }
                return data.ToArray();
            }
        }
    }
}
