// Stand-in for the SimpleJSON library (no registry serves it), handing the parsing to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON;

public static class JSON
{
    public static JSONNode Parse(string aJSON) => new(JsonDocument.Parse(aJSON).RootElement);
}

public class JSONNode
{
    readonly JsonElement element;

    public JSONNode(JsonElement element) => this.element = element;

    public JSONNode this[string aKey] => new(element.TryGetProperty(aKey, out var value) ? value : default);
    public JSONNode this[int aIndex] => new(element[aIndex]);
    /// <summary>
    /// Gives 0 for an object, unlike SimpleJSON, which counts its keys.
    /// </summary>
    public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0;

    public static implicit operator string(JSONNode node) => node?.element.ToString();
    public static implicit operator JSONNode(string value) => new(JsonSerializer.SerializeToElement(value));
    public static bool operator ==(JSONNode a, JSONNode b) => (string)a == (string)b;
    public static bool operator !=(JSONNode a, JSONNode b) => !(a == b);
}
