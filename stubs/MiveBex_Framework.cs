// Stand-in for the MiveBex native engine: the framework types (engine string, pointer array,
// vector, software renderer) that BrilaTix reaches through pointers. It keeps what the BrilaTix
// code hands it and answers the code's calls; it simulates and renders nothing.
using System.Runtime.InteropServices;

namespace MiveBex_Framework.Collections
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct String
    {
        public char* chars;
        public int length;
    }

    public unsafe struct PointerArray
    {
        public void** items;
        public int count;
        public int capacity;
    }
}

namespace MiveBex_Framework.Math
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }
}

namespace MiveBex_Framework.Graphics
{
    public struct SoftwareRender
    {
    }
}
