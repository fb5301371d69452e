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
        public int Id;

        [ProtoMember(2)]
        public string Name;

        /// <summary>
        /// Set by LockConfig on pack entities that only buyers of the pack may keep.
        /// </summary>
        [ProtoMember(3)]
        public bool ShouldBeRemovedIfNotPurchased;
    }
}
