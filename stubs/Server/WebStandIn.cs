// Stand-in for the web hosts assets.example and tryon-db.example, on 127.0.0.1. The player points WWW at it
// as an HTTP proxy, so the URLs in src/ stay as they are. Any path but conn2db.jsp is a file under the root
// folder; conn2db.jsp keeps the rows of the tables user, login, comment and purchase in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

public sealed class WebStandIn : IDisposable
{
    static readonly Dictionary<string, (string table, string[] columns, string reply)> inserts = new Dictionary<string, (string, string[], string)>
    {
        ["SQL_c_user"] = ("user", new[] { "device_id", "abs_coord", "relat_coord", "td_coord", "face_type", "model", "system" }, "用户添加成功"),
        ["SQL_c_login"] = ("login", new[] { "device_id", "loc_lng", "loc_lat" }, "登录添加成功"),
        ["SQL_c_comment"] = ("comment", new[] { "device_id", "comment" }, "评论添加成功"),
        ["SQL_c_purchase"] = ("purchase", new[] { "device_id", "link" }, "购买添加成功"),
    };

    readonly WebApplication app;
    readonly string root;
    readonly Action<string> print;
    readonly Dictionary<string, List<string[]>> tables = new Dictionary<string, List<string[]>>();

    public string Url { get; }

    WebStandIn(string root, Action<string> print)
    {
        this.root = Path.GetFullPath(root);
        this.print = print;
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        app = builder.Build();
        app.Run(Handle);
        app.StartAsync().Wait();
        Url = app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
            .Features.Get<IServerAddressesFeature>().Addresses.First();
    }

    public static WebStandIn Start(string root, Action<string> print) => new WebStandIn(root, print);

    async Task Handle(HttpContext context)
    {
        string path = context.Request.Path.Value.TrimStart('/');
        if (path == "conn2db.jsp")
        {
            var fields = context.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
            if (context.Request.HasFormContentType)
                foreach (var f in await context.Request.ReadFormAsync()) fields[f.Key] = f.Value.ToString();
            await context.Response.WriteAsync(Database(fields, context));
            return;
        }
        string file = Path.GetFullPath(Path.Combine(root, path));
        if (!file.StartsWith(root) || !File.Exists(file))
        {
            context.Response.StatusCode = 404;
            return;
        }
        await context.Response.SendFileAsync(file);
    }

    string Database(Dictionary<string, string> fields, HttpContext context)
    {
        string param = fields.TryGetValue("param", out string p) ? p : string.Empty;
        lock (tables)
        {
            if (inserts.TryGetValue(param, out var insert))
            {
                string[] row = insert.columns.Select(c => fields.TryGetValue(c, out string v) ? v : string.Empty).ToArray();
                if (!tables.ContainsKey(insert.table)) tables[insert.table] = new List<string[]>();
                tables[insert.table].Add(row);
                print("server: " + insert.table + " " + string.Join(" | ", row));
                return insert.reply;
            }
            if (param == "SQL_r_users")
            {
                string field = fields.TryGetValue("field", out string f) ? f : "0";
                string value = fields.TryGetValue("value", out string v) ? v : "0";
                int column = Array.IndexOf(inserts["SQL_c_user"].columns, field);
                var rows = tables.TryGetValue("user", out var users) ? users : new List<string[]>();
                var found = rows.Where(r => field == "0" && value == "0" || column >= 0 && r[column] == value);
                return string.Join("\n", found.Select(r => string.Join(" | ", r)));
            }
        }
        context.Response.StatusCode = 400;
        return "unknown param " + param;
    }

    public void Dispose() => app.StopAsync().Wait();
}
