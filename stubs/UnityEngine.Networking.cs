// Stand-in for Unity's networking: a real HTTP GET, which blocks.
namespace UnityEngine.Networking;

public class UnityWebRequest
{
    string url;
    public bool isNetworkError, isHttpError;
    public string error;
    public readonly DownloadHandler downloadHandler = new();

    public static UnityWebRequest Get(string uri) => new() { url = uri.Contains("://") ? uri : "http://" + uri };

    /// <summary>
    /// Blocks and returns the request itself, unlike Unity, which returns an operation that
    /// completes later.
    /// </summary>
    public UnityWebRequest SendWebRequest()
    {
        try
        {
            using var client = new HttpClient();
            using var response = client.GetAsync(url).Result;
            downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
            isHttpError = (int)response.StatusCode >= 400;
        }
        catch (AggregateException exception)
        {
            isNetworkError = true;
            error = exception.InnerException.Message;
        }
        return this;
    }
}

public class DownloadHandler
{
    public byte[] data;
    public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
}
