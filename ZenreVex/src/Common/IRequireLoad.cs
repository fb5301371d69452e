using System;

namespace ZenreVex.Common
{
    // Content whose data loads slowly; LoadingControl shows a progress ring meanwhile.
    public interface IRequireLoad
    {
        void Load();

        void Reload();

        event Action ReloadRequested;
    }
}
