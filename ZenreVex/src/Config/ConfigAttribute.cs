using System;

namespace ZenreVex.Config
{
    // A user setting: the settings window shows a page for it, edited through the view model that
    // ViewModelAttribute names.
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public ViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }

    // The settings page is built from the view model's properties: a check box for each bool, a
    // text box for each number.
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoViewAttribute : Attribute
    {
    }
}
