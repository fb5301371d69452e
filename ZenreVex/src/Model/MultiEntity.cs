using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved entity the user edits, possibly one that came locked in a pack. Its subtypes are
    /// registered by ModelModule.LoadProtoMetadata.
    /// </summary>
    [ProtoContract]
    public abstract class MultiEntity
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// Set by LockConfig on pack entities that only buyers of the pack may keep.
        /// </summary>
        [ProtoMember(3)]
        public bool ShouldBeRemovedIfNotPurchased;

        // Made by the program's own factory rather than by the user.
        [ProtoMember(4)]
        public bool IsBase;

        // Set by LockConfig on the entities of a pack.
        [ProtoMember(5)]
        public string PackId;

        [ProtoMember(6)]
        public string PackName;

        [ProtoMember(7)]
        public bool IsHiddenInEditor;

        // A pack entity: saved encrypted, and shown only to buyers of its pack.
        public bool IsLocked => !string.IsNullOrEmpty(PackId);
    }
}
