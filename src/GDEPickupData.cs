/*
 * Pickup definitions read from a JSON dictionary: LoadFromDict sets the key, reads prefab as a
 * string and weight as a single-precision number. A missing field throws KeyNotFoundException, and
 * a value of the wrong JSON kind throws InvalidOperationException.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace GameDataEditor
{
    public class GDEPickupData : IGDEData
    {
        public string prefab;
        public float weight;

        public override void LoadFromDict(string p_key, Dictionary<string, JsonElement> p_dict)
        {
            Key = p_key;
            prefab = p_dict["prefab"].GetString();
            weight = p_dict["weight"].GetSingle();
        }
    }

    public static class GDEItemKeys
    {
        public const string Pickup_smallSoul = "smallSoul";
    }
}
