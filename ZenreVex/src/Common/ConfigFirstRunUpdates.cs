using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Names of the first-run updates already made on this machine.
    /// </summary>
    [ProtoContract]
    public class ConfigFirstRunUpdates : SingleFileObject<ConfigFirstRunUpdates>
    {
        static ConfigFirstRunUpdates _i;

        public static ConfigFirstRunUpdates I { get => _i ?? (_i = new ConfigFirstRunUpdates().Load()); }

        [ProtoMember(1)]
        public List<string> DoneUpdates = new List<string>();
    }
}
