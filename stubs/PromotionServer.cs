// Stand-in for the studio's promotion server, a game's server: serves stubs/PromotionServer/.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

public class PromotionServer
{
    public readonly int port;
    readonly HttpListener listener = new();
    readonly string root = AppContext.BaseDirectory + "PromotionServer";

    public PromotionServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add($"http://+:{port}/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            var context = listener.GetContext();
            string path = root + context.Request.Url.AbsolutePath, folder = Path.GetDirectoryName(path);
            string id = context.Request.QueryString["unique_identifier"];
            byte[] body = path.EndsWith("/GroupsController.php")
                ? Encoding.UTF8.GetBytes(JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(folder + "/MoreApps.json"))
                    .FirstOrDefault(group => group.Value.Contains(id)).Key ?? "")
                : path.EndsWith("/EnableController.php") ? Encoding.UTF8.GetBytes(File.ReadAllLines(folder + "/Enabled.txt").Contains(id) ? "1" : "0")
                : File.Exists(path) ? File.ReadAllBytes(path) : null;
            if (body == null) context.Response.StatusCode = 404;
            else context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }
}
