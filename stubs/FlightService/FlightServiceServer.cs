// Stand-in for the flight service's FcDataApi (ApiServer.GetFCDataFromServerByPost, called by
// ApiTest.getUserMessageByFmuId): an HTTP server that takes the posted APIPostData JSON, looks its
// FcNum up in a CSV table (FcNum,UserName,LastMileage,SurplusMileage) and answers APIRtnData:
// MsgCode "success" with the record's JSON DES-encrypted under the posted Keys, or MsgCode "error"
// with MsgContent saying why.
// Usage: FlightService <table.csv> [port=8090]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FlightService
{
    public class FlightServiceServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, APIFCData> table = new Dictionary<string, APIFCData>();

        public string Url { get; }

        public FlightServiceServer(string tableFile, int port)
        {
            foreach (string line in File.ReadAllLines(tableFile))
            {
                string[] f = line.Split(',');
                if (f.Length >= 4 && f[0].Trim() != "FcNum")
                    table[f[0].Trim()] = new APIFCData { FcNum = f[0].Trim(), UserName = f[1].Trim(), LastMileage = f[2].Trim(), SurplusMileage = f[3].Trim() };
            }
            Url = "http://127.0.0.1:" + port + "/UAVServer/api/FcDataApi.aspx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string post = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes(ApiServer.ToJson(Answer(post)));
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        APIRtnData Answer(string json)
        {
            var rtn = new APIRtnData { MsgCode = "error" };
            try
            {
                var post = (APIPostData)ApiServer.FromJson(json, typeof(APIPostData));
                APIFCData fc;
                if (!table.TryGetValue(post.FcNum ?? "", out fc))
                {
                    rtn.MsgContent = "unknown FcNum " + post.FcNum;
                    return rtn;
                }
                rtn.MsgData = ApiServer.DESEncrypt(ApiServer.ToJson(fc), post.Keys);
                rtn.MsgCode = "success";
            }
            catch (Exception ex)
            {
                rtn.MsgContent = ex.Message;
            }
            return rtn;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var server = new FlightServiceServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8090);
            server.Start();
            Console.WriteLine("flight service stand-in: " + server.Url + "; Enter quits");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
        }
    }
}
