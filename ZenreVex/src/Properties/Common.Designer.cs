namespace ZenreVex.Properties
{
    // Texts shared by several views, from Common.resx.
    public class Common
    {
        public static string Text => PropertiesHelper<Common>.GetValue("Text");

        public static string Copy => PropertiesHelper<Common>.GetValue("Copy");
    }
}
