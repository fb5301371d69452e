using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One shared proxy per HUD profile, so all tables with the same profile read the same one.
    /// </summary>
    public class HudProfileProxyProvider
    {
        private readonly Dictionary<int, HudProfileProxy> _proxies = new Dictionary<int, HudProfileProxy>();

        public HudProfileProxy GetProxy(int profileId)
        {
            lock (_proxies)
            {
                if (!_proxies.TryGetValue(profileId, out var proxy))
                    _proxies.Add(profileId, proxy = new HudProfileProxy(profileId.GetEntity<HudProfile>()));
                return proxy;
            }
        }
    }

    public class HudProfileProxy
    {
        public HudProfileProxy(HudProfile profile)
        {
            Profile = profile;
        }

        public HudProfile Profile { get; }
    }
}
