using System.Linq;
using System.Reflection;
using Common;

namespace ZenreVex.Config
{
    // A settings page edits a copy of its settings (Model, read from the file); Save writes the
    // edits into the live settings, the static I of the settings type, and saves them.
    public class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>, new()
    {
        public ConfigViewModelBase()
            : this(new T().Load())
        {
        }

        public ConfigViewModelBase(T model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        // A page bound straight to the copy's properties hands them all on.
        public override T GetModel(T model)
        {
            if (!ReferenceEquals(model, Model))
            {
                foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanWrite))
                    property.SetValue(model, property.GetValue(Model));
            }
            return model;
        }

        public void Save()
        {
            var live = (T)typeof(T).GetProperty("I").GetValue(null);
            GetModel(live).Save();
        }
    }
}
