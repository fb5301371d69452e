/*
 * Holds a rectangle as four 32-bit edges in sequential layout for native interop; for example,
 * Left 10 and Right 110 give a width of 100.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
[StructLayout(LayoutKind.Sequential), Serializable]
public struct RECT
{
    public System.Int32 Left;
    public System.Int32 Top;
    public System.Int32 Right;
    public System.Int32 Bottom;
    public RECT(System.Int32 left, System.Int32 top, System.Int32 right, System.Int32 bottom)
    {
        Left = left; Top = top; Right = right; Bottom = bottom;
    }
}
}
