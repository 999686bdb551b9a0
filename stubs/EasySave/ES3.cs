// Stand-in for Easy Save 3 (ES3, global namespace): a real file-backed key store. Each ES3 file is
// one JSON object (key -> value) under Application.persistentDataPath, written with Newtonsoft.Json
// at every Save. Values keep their runtime types where they differ from the declared ones
// ("$type"), and are serialized as Unity does: public fields and [SerializeField] private fields.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    private const string DefaultFile = "SaveFile.es3";

    private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        ContractResolver = new Serialization.FieldResolver(),
        DateParseHandling = DateParseHandling.None
    });

    public static void Save<T>(string key, T value)
    {
        Save(key, value, DefaultFile);
    }

    /// <summary>Sets the key in the file and writes the whole file at once.</summary>
    public static void Save<T>(string key, T value, string filePath)
    {
        JObject file = Read(filePath) ?? new JObject();
        var writer = new JTokenWriter();
        Serializer.Serialize(writer, value, typeof(T));
        file[key] = writer.Token ?? JValue.CreateNull();
        Write(filePath, file);
    }

    public static T Load<T>(string key, T defaultValue)
    {
        return Load(key, DefaultFile, defaultValue);
    }

    /// <summary>The stored value, or defaultValue when the file or the key is not there.</summary>
    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        JObject file = Read(filePath);
        if (file == null || !file.TryGetValue(key, out JToken token))
        {
            return defaultValue;
        }
        return token.ToObject<T>(Serializer);
    }

    public static bool KeyExists(string key)
    {
        return KeyExists(key, DefaultFile);
    }

    public static bool KeyExists(string key, string filePath)
    {
        JObject file = Read(filePath);
        return file != null && file.ContainsKey(key);
    }

    public static bool FileExists()
    {
        return FileExists(DefaultFile);
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(FullPath(filePath));
    }

    public static void DeleteKey(string key)
    {
        DeleteKey(key, DefaultFile);
    }

    public static void DeleteKey(string key, string filePath)
    {
        JObject file = Read(filePath);
        if (file != null && file.Remove(key))
        {
            Write(filePath, file);
        }
    }

    private static string FullPath(string filePath)
    {
        return Path.Combine(Application.persistentDataPath, filePath);
    }

    /// <summary>The file's keys, or null when there is no file. Date-like strings stay strings.</summary>
    private static JObject Read(string filePath)
    {
        string path = FullPath(filePath);
        if (!File.Exists(path))
        {
            return null;
        }
        string text = File.ReadAllText(path, Encoding.UTF8);
        if (string.IsNullOrWhiteSpace(text))
        {
            return new JObject();
        }
        using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
        {
            return JObject.Load(reader);
        }
    }

    private static void Write(string filePath, JObject file)
    {
        string path = FullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToString(Formatting.Indented), new UTF8Encoding(false));
    }
}
