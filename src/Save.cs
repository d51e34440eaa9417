/*
 * A serializable save slot with one string-keyed dictionary per value type, which SaveManager
 * fills and reads by key name.
 */
using System.Collections.Generic;

namespace Zalmera
{
    [System.Serializable]
    public sealed class Save
    {
        public Dictionary<string, int> intDictionary = new Dictionary<string, int>();
        public Dictionary<string, float> floatDictionary = new Dictionary<string, float>();
        public Dictionary<string, string> stringDictionary = new Dictionary<string, string>();
        public Dictionary<string, bool> boolDictionary = new Dictionary<string, bool>();

        public Save()
        {
            // Each slot starts with one placeholder per dictionary; SaveManager's keys are
            // SaveKeys names, so they never clash with these.
            intDictionary.Add("intKey", 0);
            floatDictionary.Add("floatKey", 0);
            stringDictionary.Add("stringKey", "empty");
            boolDictionary.Add("boolKey", false);
        }
    }
}
