/*
 * Clones HUD profiles. The copy gets a cloned popup, a fresh unique id, the new name and the
 * factory's base flag. The pack id and the hidden and removal flags are carried over from the
 * source.
 */
using ZenreVex.Common;
using Common;
using Common.ObjectCopier;

namespace ZenreVex.Model
{
    public class HudProfileFactory : FactoryWithDialogs<HudProfile>
    {
        public override HudProfile CloneObject(string newName, HudProfile obj2clone, bool toSave)
        {
            HudProfile clone = new HudProfile
            {
                Popup = obj2clone.Popup.Clone(),
                Id = IdHelper.GenerateUniqueId(),
                Name = newName,
                IsBase = ToCreateBaseObject,
                PackId = obj2clone.PackId,
                IsHiddenInEditor = obj2clone.IsHiddenInEditor,
                ShouldBeRemovedIfNotPurchased = obj2clone.ShouldBeRemovedIfNotPurchased
            };

            // The clone is always added to the repository, but it is written out only when toSave
            // is true.
            Repository.AddObject(clone);

            if (toSave)
                Repository.SaveObject(clone);

            // The event is published after the repository holds the clone, and its subscribers
            // receive both the source and the clone.
            Workflow.EventAggregator.GetEvent<MultiEntityCloned<HudProfile>>()
                .Publish(new MultiEntityClonedEventArgs<HudProfile>(obj2clone, clone));

            return clone;
        }

        public HudProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject) : base(
            objectCopier,
            toCreateBaseObject)
        {
        }
    }
}
