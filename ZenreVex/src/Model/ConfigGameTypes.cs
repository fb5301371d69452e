/*
 * Holds the configured game types and the recent HUD and popup choices, stored through protobuf
 * and loaded once, on the first read of I.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Newtonsoft.Json;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
    {
        static ConfigGameTypes _i;

        /// <summary>
        /// The first read loads the stored object, and later reads return that same instance.
        /// </summary>
        public static ConfigGameTypes I { get => _i ?? (_i = new ConfigGameTypes().Load()); }

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>();

        // The game types last chosen for the HUD, the latest first.
        [ProtoMember(2)]
        public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();

        // The game types last chosen in a main popup, the latest first.
        [ProtoMember(3)]
        public List<GameTypeOption> PreviousGameTypesInPopup = new List<GameTypeOption>();

        /// <summary>
        /// This has no ProtoMember, so protobuf neither writes nor reads it.
        /// </summary>
        public bool RequiresProfilesDialog;

        /// <summary>
        /// JsonIgnore keeps this derived value out of JSON; it is null when the list is empty.
        /// </summary>
        [JsonIgnore]
        public GameTypeOption FirstGameType => GameTypes.FirstOrDefault();

        /// <summary>
        /// A linear search. With duplicate ids the first match in the list wins, and an unknown id
        /// gives null.
        /// </summary>
        public GameTypeOption FindGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// This is for callers that cannot go on without the type: an unknown id throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        public GameTypeOption GetGameTypeOrThrow(int id)
        {
            return FindGameType(id) ?? throw new InvalidOperationException("Game type " + id + " not found");
        }
    }
}
