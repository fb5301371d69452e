using System.Resources;

namespace ZenreVex.Properties
{
    // Reads a string of the resx that the class T stands for by its key. Keys built from text
    // (title case) need not match the case of the resx names.
    public static class PropertiesHelper<T>
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("ZenreVex.Properties." + typeof(T).Name, typeof(T).Assembly) { IgnoreCase = true };

        public static string GetValue(string key)
        {
            return ResourceManager.GetString(key);
        }
    }
}
