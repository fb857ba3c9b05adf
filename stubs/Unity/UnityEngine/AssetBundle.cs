// Stand-in for Unity's AssetBundle: a JSON object {"assetName": "<base64 of the asset's bytes>"} whose assets load as TextAssets.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, string> assets;

        internal AssetBundle(byte[] data)
        {
            assets = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(data));
        }

        /// <summary>
        /// The type argument is ignored and every asset comes back as a TextAsset holding the
        /// decoded bytes, in this stub; Unity returns the stored asset of the kind that type asks
        /// for.
        /// </summary>
        public Object Load(string name, Type type)
        {
            if (!assets.TryGetValue(name, out string base64)) return null;
            byte[] bytes = Convert.FromBase64String(base64);
            return new TextAsset(Encoding.UTF8.GetString(bytes), bytes) { name = name };
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) => new AssetBundleCreateRequest(new AssetBundle(binary));
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public readonly AssetBundle assetBundle;
        /// <summary>
        /// The request is already done with progress 1 when it is returned, unlike Unity, where
        /// loading from memory finishes over later frames.
        /// </summary>
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; progress = 1f; }
    }
}
