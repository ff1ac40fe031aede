/*
 * Defines the base item asset, identified by an integer typecode, and a static registry that maps
 * item names to typecodes both ways. The registry keeps two dictionaries in step: every add and
 * remove updates both, and the read methods rebuild them from an ItemCodes XML document, taken
 * either from a file or from a string. Subclasses override Export and Import to carry their own
 * properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Inventory {
    [Serializable]
    public class Item:ScriptableObject {
        [Serializable]
        public static class TypeHelper {
            static Dictionary<string, int> data = new Dictionary<string, int>();
            static Dictionary<int, string> dataReversed = new Dictionary<int, string>();
            /// <summary>
            /// Reloads from Global.ItemsDeclarations only when the backing dictionary is null.
            /// </summary>
            public static Dictionary<string, int> Data {
                get {
                    if(data == null)
                        ReadData(Global.ItemsDeclarations);
                    return data;
                }
            }
            public static Dictionary<int, string> DataReversed {
                get {
                    if(dataReversed == null)
                        ReadData(Global.ItemsDeclarations);
                    return dataReversed;
                }
            }
            public static int Get(string s) {
                try {
                    return Data[s];
                }
                catch(KeyNotFoundException) {
                    Debug.LogError("Error! Item '" + s + "' was not found");
                    // Rethrows the original KeyNotFoundException after logging, so callers still
                    // see the failure.
                    throw;
                }
            }

            public static string Get(int code) {
                // An unknown code throws KeyNotFoundException from the dictionary indexer, with
                // nothing logged.
                return DataReversed[code];
            }

            public static void Add(string s) {
                // The new code is the first free one from the current entry count. With 3 entries
                // coded 0 to 2, the next name gets code 3.
                var l = Data.Count;
                while(DataReversed.ContainsKey(l)) l++;
                // Throws ArgumentException if the name is already registered.
                Data.Add(s, l);
                DataReversed.Add(l, s);
            }

            public static void Add(string s, int i) {
                // Writes through the indexer, so a repeated name or code overwrites its entry
                // instead of throwing.
                Data[s] = i;
                DataReversed[i] = s;
            }

            public static void Remove(string s) {
                if(Data.ContainsKey(s)) {
                    DataReversed.Remove(Data[s]);
                    Data.Remove(s);
                }
            }

            public static void Remove(int i) {
                if(dataReversed.ContainsKey(i)) {
                    Data.Remove(DataReversed[i]);
                    DataReversed.Remove(i);
                }
            }

            public static void WriteData(string fileName) {
                var save = new XDocument();
                save.RemoveNodes();

                XElement codes = new XElement("ItemCodes");
                // Reads the data field directly, so nothing is loaded first. Each pair becomes an
                // Item element with the name as an attribute and the code as its text.
                foreach(var kvp in data) {
                    codes.Add(new XElement("Item", new XAttribute("name", kvp.Key), kvp.Value));
                }

                save.Add(codes);
                save.Save(fileName);
            }

            public static void ReadData(string fileName) {
                // Both maps are cleared before parsing, so if the file fails partway they hold
                // only the entries read so far.
                Data.Clear();
                DataReversed.Clear();
                using(var sr = new System.IO.StreamReader(fileName)) {
                    var load = XDocument.Load(sr);
                    foreach(var item in load.Element("ItemCodes").Elements()) {
                        Add(item.Attribute("name").Value, int.Parse(item.Value));
                    }
                }
                // An ItemCodes document with no Item entries is treated as fatal.
                if(data.Count == 0)
                    throw new ExecutionEngineException("FATAL ERROR");
            }

            /// <summary>
            /// Works like ReadData, but parses XML text held in memory instead of reading a file.
            /// </summary>
            public static void ReadRawData(string text) {
                Data.Clear();
                DataReversed.Clear();
                using(var sr = new System.IO.StringReader(text)) {
                    var load = XDocument.Load(sr);
                    foreach(var item in load.Element("ItemCodes").Elements()) {
                        Add(item.Attribute("name").Value, int.Parse(item.Value));
                    }
                }
                if(data.Count == 0)
                    throw new ExecutionEngineException("FATAL ERROR");
            }
        }

        public int typecode;

        public Item () {
            // -1 marks an item whose typecode has not been assigned yet; ItemFactory overwrites it
            // after creating the instance.
            typecode = -1;
        }

        public virtual XElement Export () {
            return new XElement ( "Properties" );
        }

        public virtual void Import ( XElement e ) { }

        /// <summary>
        /// Hashes by typecode, so all items of one kind share a hash.
        /// </summary>
        public override int GetHashCode () {
            return typecode;
        }
    }
}
