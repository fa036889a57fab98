// Stand-in for the vendor's partner service: answers POST {base URL}/API/Info/GetSerialInfo,
// body {"Serials":"<serial>"}, with that serial's record from serials.json, or 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public static class SerialService
{
    public static void Start(string baseUrl)
    {
        var records = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "serials.json")));
        var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                context.Response.StatusCode = 404;
                if (request.HttpMethod == "POST"
                    && request.Url.AbsolutePath.EndsWith("/API/Info/GetSerialInfo")
                    && records.TryGetValue(
                        JsonConvert.DeserializeObject<Dictionary<string, string>>(
                            new StreamReader(request.InputStream).ReadToEnd())["Serials"],
                        out var record))
                {
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(
                        Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(record)));
                }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        Start(args[0]);
        Console.WriteLine("Serving " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
