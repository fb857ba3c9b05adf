// Stand-in for the game's servers: FJSocket2's frames (big-endian payload length, then little-endian command and fields).
using System.Text;

namespace Server;

public class Frame
{
    readonly List<byte> b = new() { 0, 0 };
    public Frame(int cmd) => U16(cmd);
    public Frame U16(int v) { b.AddRange(BitConverter.GetBytes((ushort)v)); return this; }
    public Frame U32(long v) { b.AddRange(BitConverter.GetBytes((uint)v)); return this; }
    public Frame I32(int v) { b.AddRange(BitConverter.GetBytes(v)); return this; }
    public Frame Str(string s) { var x = Encoding.UTF8.GetBytes(s ?? ""); U16(x.Length); b.AddRange(x); return this; }
    public int Length => b.Count;
    public byte[] Bytes()
    {
        var a = b.ToArray();
        a[0] = (byte)((a.Length - 4) >> 8);
        a[1] = (byte)(a.Length - 4);
        return a;
    }
}

public class Req
{
    readonly byte[] p;
    int i;
    public Req(byte[] payload) => p = payload;
    public ushort U16() { i += 2; return BitConverter.ToUInt16(p, i - 2); }
    public uint U32() { i += 4; return BitConverter.ToUInt32(p, i - 4); }
    public string Str() { int n = U16(); i += n; return Encoding.UTF8.GetString(p, i - n, n); }
}
