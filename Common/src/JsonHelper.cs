using Newtonsoft.Json;

namespace Common
{
    // JSON text of objects for the logs; loops in the object graph are skipped, not thrown.
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
        }

        public static string ToJson(object obj)
        {
            return Serialize(obj);
        }
    }
}
