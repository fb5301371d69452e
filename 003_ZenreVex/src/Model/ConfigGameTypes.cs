using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
    {
        static ConfigGameTypes _i;

        public static ConfigGameTypes I { [MethodImpl(MethodImplOptions.NoInlining)] get => _i ?? (_i = new ConfigGameTypes().Load()); }

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>();

        // The game types last chosen for the HUD, the latest first.
        [ProtoMember(2)]
        public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();

        public bool RequiresProfilesDialog;

        // Null when there is no game type with this id.
        public GameTypeOption FindGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }

        public GameTypeOption GetGameTypeOrThrow(int id)
        {
            return FindGameType(id) ?? throw new InvalidOperationException("Game type " + id + " not found");
        }
    }
}
