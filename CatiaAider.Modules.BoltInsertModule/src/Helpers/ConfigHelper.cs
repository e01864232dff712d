using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace CatiaAider.Shared.Helpers;

/// <summary>
/// The program's local settings file (JSON beside the program). Keys name a path of sections with ':' between
/// them, e.g. "CAA:ContainerName".
/// </summary>
public static class ConfigHelper
{
    private static readonly object Gate = new();

    public static string FilePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

    /// <summary>The value under the key; null when there is none.</summary>
    public static string GetValue(string key)
    {
        lock (Gate) return Find(Load(), key) is JsonValue value ? value.ToString() : null;
    }

    public static void SetValue(string key, string value)
    {
        lock (Gate)
        {
            var root = Load();
            var names = key.Split(':');
            var node = root;
            foreach (var name in names[..^1])
                node = node[name] as JsonObject ?? (JsonObject)(node[name] = new JsonObject());
            node[names[^1]] = value;
            File.WriteAllText(FilePath, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>The plain values directly under the section, by name; empty when there is no such section.</summary>
    public static Dictionary<string, string> GetSection(string key)
    {
        lock (Gate)
            return Find(Load(), key) is JsonObject section
                ? section.Where(p => p.Value is JsonValue).ToDictionary(p => p.Key, p => p.Value.ToString())
                : new Dictionary<string, string>();
    }

    private static JsonNode Find(JsonObject root, string key) =>
        key.Split(':').Aggregate((JsonNode)root, (node, name) => (node as JsonObject)?[name]);

    private static JsonObject Load() =>
        File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject() : new JsonObject();
}
