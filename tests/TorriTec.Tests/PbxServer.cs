using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using TorriTec.Properties;

namespace TorriTec.Tests
{
    /// <summary>
    /// The PBX's HTTP API on 127.0.0.1 at the port TorriTec uses (9111). Answers /queuestats with QueueStats,
    /// /breaktype with the break types and the agent actions with "Success"; keeps each request's path and query.
    /// </summary>
    public sealed class PbxServer : IDisposable
    {
        /// <summary>
        /// Two queues: sales has two waiting callers, with agent 1001 paused and 1002 not. Support
        /// has no callers and 1001 paused. Both pauses carry the reason Yemek.
        /// </summary>
        public const string QueueStatsJson = @"{""queues"":[
            {""queuename"":""queue-sales"",""queuenum"":""500"",""callers"":{""c1"":{},""c2"":{}},""agents"":[
                {""agent"":""1001"",""membership"":""static"",""paused"":""true"",""reason"":""Yemek""},
                {""agent"":""1002"",""membership"":""dynamic"",""paused"":""false"",""reason"":""""}]},
            {""queuename"":""queue-support"",""queuenum"":""501"",""callers"":{},""agents"":[
                {""agent"":""1001"",""membership"":""dynamic"",""paused"":""true"",""reason"":""Yemek""}]}]}";

        private readonly HttpListener listener = new HttpListener();

        public string QueueStats { get; set; } = QueueStatsJson;
        public List<string> Requests { get; } = new List<string>();
        public string Url => "http://" + Settings.Default.Domain + ":9111";

        public PbxServer()
        {
            listener.Prefixes.Add("http://127.0.0.1:9111/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop and with
                // it the thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }

                lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
                string body;
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/queuestats": body = QueueStats; break;
                    case "/breaktype": body = @"{""1"":""Yemek"",""2"":""Çay""}"; break;
                    default: body = @"{""status"":""Success""}"; break;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response completes it. Without this the client would keep waiting
                // for the body to end.
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
