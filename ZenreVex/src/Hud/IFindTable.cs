using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    // Finds the table window a hand was played at; zero when there is none.
    public interface IFindTable
    {
        IntPtr FindTable(Hand hand);
    }
}
