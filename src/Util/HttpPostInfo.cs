/*
 * Sends HTTP POST or GET requests with HttpWebRequest and returns the response body decoded as
 * UTF-8. Both entry points share ReadResponse. Any exception, including the WebException that
 * GetResponse throws for an error status, is logged through LogFile.WriteErrorLogMessage and
 * turned into an empty string. As a result, callers cannot tell an empty body from a failure.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Util
{
    /// <summary>
    /// HTTP 请求，失败时返回空字符串
    /// </summary>
    public static class HttpPostInfo
    {
        /// <summary>
        /// POST UTF-8 数据
        /// </summary>
        /// <param name="headers">附加请求头，形如 name:value，多个以分号分隔</param>
        public static string Post(string url, string data, int timeOut, string headers)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";
                request.Timeout = timeOut;
                request.ReadWriteTimeout = timeOut;
                // Splits on ';' and then only at the first ':', so a value may itself contain
                // colons: "a:b:c" sets header a to "b:c". Entries with no colon, or starting with
                // one, are skipped.
                foreach (string header in (headers ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int index = header.IndexOf(':');
                    if (index > 0)
                    {
                        request.Headers[header.Substring(0, index).Trim()] = header.Substring(index + 1).Trim();
                    }
                }
                // A null body is sent as zero bytes.
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("POST请求异常:" + url + " " + ex.Message);
                return "";
            }
        }

        public static string Get(string url)
        {
            try
            {
                // GET keeps the default timeouts, since none are set here.
                return ReadResponse((HttpWebRequest)WebRequest.Create(url));
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("GET请求异常:" + url + " " + ex.Message);
                return "";
            }
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
