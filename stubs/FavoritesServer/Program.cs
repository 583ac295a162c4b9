// Local stand-in for the favourites server that RenleZa's DownloadFavoritesForm talks to (its address is the
// FavoritesServer setting). POST /UploadFavorite.aspx?etype=<effect> with the fields params0, params1, ... appends each
// value to that effect's list and replies "0"; GET /Favorites/<effect>.txt serves the list, one favourite a line ("\r\n"),
// each behind the 15-character prefix the form drops (here the upload time, "yyyyMMddHHmmss "). An effect with no
// favourites is a 404, which the form reads as an empty list. The lists live in memory while it runs.
// Usage: mono FavoritesServer.exe PORT   (listens on 127.0.0.1 only)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace FavoritesServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Dictionary<string, List<string>> favorites = new Dictionary<string, List<string>>();
            string prefix = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Favorites stand-in listening on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string path = request.Url.AbsolutePath, etype = request.QueryString["etype"], reply = "";
                int status = 200;
                List<string> list;
                if (request.HttpMethod == "POST" && path == "/UploadFavorite.aspx" && !string.IsNullOrEmpty(etype))
                {
                    string body;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    if (!favorites.TryGetValue(etype, out list))
                        favorites[etype] = list = new List<string>();
                    int count = list.Count;
                    // The form does not URL-escape the values ('&' travels as its [amp] token), so they are kept as sent.
                    foreach (string field in body.Split('&'))
                        if (field.StartsWith("params") && field.IndexOf('=') > 0)
                            list.Add(DateTime.Now.ToString("yyyyMMddHHmmss ") + field.Substring(field.IndexOf('=') + 1));
                    reply = list.Count > count ? "0" : "1 no favourites in the request";
                }
                else if (request.HttpMethod == "GET" && path.StartsWith("/Favorites/") && path.EndsWith(".txt")
                    && favorites.TryGetValue(path.Substring(11, path.Length - 15), out list) && list.Count > 0)
                    reply = string.Join("\r\n", list);
                else
                    status = 404;
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
