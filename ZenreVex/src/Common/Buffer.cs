namespace ZenreVex.Common
{
    // The editor's own clipboard: what was copied last, kept as objects.
    public static class Buffer
    {
        public static object Data { get; private set; }

        public static void SetData(object data)
        {
            Data = data;
        }
    }
}
