namespace ZenreVex.Common
{
    // A view model that takes data of type T dropped on its view (see DragDropController).
    public interface IDropReceiver<T>
    {
        bool OnDragOver(T data);

        void Receive(T data);
    }
}
