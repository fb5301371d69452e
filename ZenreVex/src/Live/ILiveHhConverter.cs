/*
 * Turns the state of a live hand into hand-history text.
 */
using ZenreVex.Live.Entities;

namespace ZenreVex.Live
{
    public interface ILiveHhConverter
    {
        string Convert(HandStateLive state);
    }
}
