/*
 * Clones popup profiles by building a new profile around a clone of the source's popup. The copy
 * gets a fresh id, the new name and the factory's base flag, and keeps the source's pack id and
 * its hidden and removal flags.
 */
using ZenreVex.Common;
using Common;
using Common.ObjectCopier;

namespace ZenreVex.Model
{
    public class PopupProfileFactory : FactoryWithDialogs<PopupProfile>
    {
        public override PopupProfile CloneObject(string newName, PopupProfile obj2clone, bool toSave)
        {
            PopupProfile clone = new PopupProfile(obj2clone.Popup.Clone())
            {
                Id = IdHelper.GenerateUniqueId(),
                Name = newName,
                IsBase = ToCreateBaseObject,
                PackId = obj2clone.PackId,
                IsHiddenInEditor = obj2clone.IsHiddenInEditor,
                ShouldBeRemovedIfNotPurchased = obj2clone.ShouldBeRemovedIfNotPurchased
            };

            // The repository always gets the clone, but the clone is saved only if toSave is set.
            Repository.AddObject(clone);

            if (toSave)
                Repository.SaveObject(clone);

            // Subscribers are notified with the source and the clone once the clone is in the
            // repository.
            Workflow.EventAggregator.GetEvent<MultiEntityCloned<PopupProfile>>()
                .Publish(new MultiEntityClonedEventArgs<PopupProfile>(obj2clone, clone));

            return clone;
        }
        
        public PopupProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject) : base(
            objectCopier,
            toCreateBaseObject)
        {
        }
    }
}
