// Stand-in for the platform that the upload clients send to: keeps each request it receives
// (path and body, one line each in platform-requests.log beside it) and answers resCode 0.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Platform
{
    class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8800/";
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform-requests.log");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("平台替身监听：" + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + context.Request.Url.AbsolutePath + " " + body;
                File.AppendAllText(logPath, line + Environment.NewLine, Encoding.UTF8);
                Console.WriteLine(line);
                byte[] answer = Encoding.UTF8.GetBytes("{\"resCode\":0,\"resMsg\":\"成功\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
