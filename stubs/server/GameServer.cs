// Stand-in for the game's server (server.php), which can't be had here: the protocol that
// ServerManager speaks (a POST form field `action`, a plain-text answer), with its data in memory.
// Start: dotnet run --project stubs/server -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public class GameServer
{
    private readonly Dictionary<int, (string name, byte[] photo)> users = new Dictionary<int, (string, byte[])>();
    private readonly List<(string userId, string desc, string date)> messages = new List<(string, string, string)>();

    public static void Main(string[] args)
    {
        Start(args).WaitForShutdown();
    }

    // Any path answers: the app asks for server.php through the proxy that points here.
    public static WebApplication Start(string[] args)
    {
        WebApplication app = WebApplication.Create(args);
        GameServer server = new();
        app.MapPost("{**path}", server.Handle);
        app.StartAsync().Wait();
        return app;
    }

    private async Task<string> Handle(HttpRequest request)
    {
        IFormCollection form = await request.ReadFormAsync();
        lock (this)
        {
            return Answer(form);
        }
    }

    private string Answer(IFormCollection form)
    {
        string name = form["name"];
        switch ((string)form["action"])
        {
            case "insert_user":
                if (users.Values.Any(u => u.name == name)) return "-1";
                users.Add(users.Count + 1, (name, Photo(form)));
                return users.Count.ToString();
            case "update_user":
                int id = int.Parse(form["id"]);
                if (!users.ContainsKey(id) || users.Any(u => u.Key != id && u.Value.name == name)) return "-1";
                users[id] = (name, Photo(form));
                return "1";
            case "sent_message":
                messages.Add((form["user_id"], form["desc"], form["date"]));
                return "1";
            case "get_checksum":
                // Messages are only ever added, so their count changes whenever they do.
                return messages.Count.ToString();
            case "get_message":
                return string.Concat(Enumerable.Reverse(messages).Select(m => m.userId + "[@@]" + m.desc + "[@@]" + m.date + "[endline]"));
            case "get_user":
                return users.TryGetValue(int.Parse(form["id"]), out var user) ? user.name + "[@@]" + Convert.ToBase64String(user.photo) : "-1";
            default:
                return "-1";
        }
    }

    private static byte[] Photo(IFormCollection form)
    {
        MemoryStream photo = new();
        form.Files["photo"]?.CopyTo(photo);
        return photo.ToArray();
    }
}
