// Stand-in for Unity's LayerMask: a bit set of layers, and the project's layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // Unity's built-in layers plus the project's "3D" layer (number assumed: the first user layer).
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "3D" };
        public static int NameToLayer(string name) => name == "" ? -1 : Array.IndexOf(names, name);
    }
}
