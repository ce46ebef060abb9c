/*
 * Static helpers over Newtonsoft.Json that parse text into an untyped or typed object, and write
 * an object as indented JSON.
 */
using Newtonsoft.Json;

public class Json
{
    public static object GetObject(string data)
    {
        return JsonConvert.DeserializeObject(data);
    }

    public static T GetObject<T>(string data)
    {
        return JsonConvert.DeserializeObject<T>(data);
    }

    public static string GetString(object entity)
    {
        return JsonConvert.SerializeObject(entity, Formatting.Indented);
    }
}
