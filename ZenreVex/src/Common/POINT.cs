/*
 * Holds a point as two 32-bit integers, X then Y, in sequential layout for native interop.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
[StructLayout(LayoutKind.Sequential), Serializable]
public struct POINT
{
    public System.Int32 X;
    public System.Int32 Y;

    public POINT(System.Int32 x, System.Int32 y)
    {
        X = x; Y = y;
    }
}
}
