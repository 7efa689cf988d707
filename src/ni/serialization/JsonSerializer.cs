/*
 * Wraps a JSONObject so that code can write and read typed values by key, with defaults for keys
 * that are missing. Nested objects and arrays are returned as new wrappers around the same nodes,
 * so writes through a child show up when the parent is serialized. The static factories parse
 * text, a file on disk, or a TextAsset. createFromTextFile tries the disk file under
 * Assets/Resources first and then falls back to Resources.Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ni.exceptions;
using ni.utils.file;
using ni.utils.json;
using ni.utils.math;

using UnityEngine;

namespace ni.serialization
{
    public class JsonSerializer : ISerializer
    {
        private JSONObject myObject;

        public JsonSerializer(JSONObject jsonObject)
        {
            myObject = jsonObject;
        }

        public JsonSerializer()
        {
            myObject = new JSONObject();
        }

        public bool containsKey(string key)
        {
            return myObject.containsKey(key);
        }

        /// <summary>
        /// Null is rejected here, so a JSONString is never built from null.
        /// </summary>
        public void add(string key, string value)
        {
            if (value == null)
            {
                throw new IllegalArgumentException("Value must be not null, key == " + key);
            }
            myObject.Add(key, new JSONString(value));
        }

		/// <summary>
		/// A value whose type is not float and whose text parses as an int is stored as an int, for
		/// example 5 gives 5. A float always goes to the float overload, and so does any other
		/// value whose text does not parse as an int.
		/// </summary>
		public void add(string key, IComparable value)
		{
			int intVal = 0;
            if (value.GetType() != typeof(float) && int.TryParse(value.ToString(), out intVal))
            {
                add(key, (int) value);
            }
            else
            {
			    add(key, (float)value);
            }
		}

        /// <summary>
        /// The returned serializer wraps the child object that was just added, so values written
        /// through it end up under key in this object.
        /// </summary>
        public JsonSerializer addObject(string key)
        {
            JSONObject obj = new JSONObject();
            myObject.Add(key, obj);
            return new JsonSerializer(obj);
        }

        /// <summary>
        /// Attaches the other serializer's object without copying it, so later writes through
        /// objSerializer also appear here.
        /// </summary>
        public JsonSerializer addObject(string key, JsonSerializer objSerializer)
        {
            myObject.Add(key, objSerializer.myObject);

            return objSerializer;
        }

        public void add(string key, float value)
        {
            myObject.Add(key, new JSONNumber(value));
        }

        public void add(string key, int value)
        {
            myObject.Add(key, new JSONNumber(value));
        }

        public void add(string key, bool value)
        {
            myObject.Add(key, new JSONBool(value));
        }

        public string getNodeKey(int index)
        {
            return myObject.getKey(index);
        }

        /// <summary>
        /// The node at index is cast to string, so numbers come back as their text.
        /// </summary>
        public string getNode(int index)
		{
			return (string) myObject[index];
        }

        /// <summary>
        /// Walks indices from 0 and stops at the first one for which the indexer yields null.
        /// </summary>
        public List<JSONNode> getNodes()
        {
            List<JSONNode> nodes = new List<JSONNode>();
            int i = 0;
            while (true)
            {
                JSONNode node = myObject[i];
                if (node == null)
                {
                    break;
                }

                nodes.Add(node);
                i++;
            }

            return nodes;
        }

        /// <summary>
        /// Same walk as getNodes, ending at the first index whose key is null.
        /// </summary>
        public List<string> getKeys()
        {
            List<string> keys = new List<string>();
            int i = 0;
            while (true) {
                string key = myObject.getKey(i);
                if (key == null)
                {
                    break;
                }

                keys.Add(key);

                i++;
            }

            return keys;
        }

        /// <summary>
        /// Only numeric nodes are handled, and a '.' in the text decides between the types: "3"
        /// becomes the int 3 and "2.5" becomes the float 2.5. A non-number, or text that fails to
        /// parse, such as an int beyond int.MaxValue, falls through to the exception at the end.
        /// </summary>
        public object getValue(string key)
        {
            JSONNode node = myObject[key];
            
            if (node.IsNumber)
            {
                string val = (string) myObject[key];
                if (val.IndexOf(".") == -1)
                {
                    int intVal = 0;
                    if (int.TryParse(val, out intVal))
                    {
                        return intVal;
                    }
                }
                else
                {
                    float floatVal = 0;
                    if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out floatVal))
                    {
                        return floatVal;
                    }
                    
                }
            }
            
            throw new NotImplementedException("ask kira how to implement");
        }

        public float getFloat(string key, float defaultValue = 0)
        {
            // Uses JSONObject.getValue rather than the indexer, so a missing key is detected as
            // null and the default is returned.
            JSONNode node = myObject.getValue(key);

            if (node == null)
            {
                return defaultValue;
            }

            return (float)node;
        }

        /// <summary>
        /// Same lookup as getFloat; the result is then rounded by NIMathUtils.round2digits, and the
        /// default is returned unrounded.
        /// </summary>
        public float getFloatRounded2(string key, float defaultValue = 0)
        {
            JSONNode node = myObject.getValue(key);

            if (node == null)
            {
                return defaultValue;
            }

            return NIMathUtils.round2digits((float)node);
        }

        public int getInt(string key, int defaultValue = 0)
        {
            JSONNode node = myObject.getValue(key);

            return (node == null) ? defaultValue : (int)node;
        }

        public bool getBool(string key, bool defaultValue = false)
        {
            JSONNode node = myObject.getValue(key);

            return (node == null) ? defaultValue : (bool)node;
        }

        public JSONNode getJSONNode(string key)
        {
            return myObject.getValue(key);
        }

        /// <summary>
        /// A missing key returns null, but a key holding a non-object node fails on the cast below.
        /// </summary>
        public JsonSerializer getObject(string key)
        {
            JSONNode node = myObject[key];
            if (node == null)
            {
                return null;
            }

            return new JsonSerializer((JSONObject)node);
        }

        public bool hasKey(string key)
        {
            return myObject.getValue(key) != null;
        }

        public string getString(string key, string defaultValue = "")
        {
            JSONNode node = myObject.getValue(key);

			return (node == null) ? defaultValue : (string)node;
        }

        /// <summary>
        /// Array view over a JSONArray; its items are expected to be objects wherever a
        /// JsonSerializer is returned.
        /// </summary>
        public class Array
        {
            private JSONArray myArray;

            public Array(JSONArray array)
            {
                myArray = array;
            }

            public JSONArray getJSONArray()
            {
                return myArray;
            }

            public JsonSerializer addItem()
            {
                JSONObject obj = new JSONObject();
                myArray.Add(obj);
                return new JsonSerializer(obj);
            }

            public JsonSerializer getItem(int index)
            {
                return new JsonSerializer((JSONObject)myArray[index]);
            }

            public JsonSerializer removeItem(int index)
            {
                // Returns a wrapper around the removed node, which is no longer part of the array.
                return new JsonSerializer((JSONObject)myArray.Remove(index));
            }

            public JSONNode getNode(int index)
            {
                return myArray[index];
            }

            public int size()
            {
                return myArray.Count;
            }
        }

        /// <summary>
        /// Passing an existing JSONArray attaches that same instance, so later changes to it show
        /// in this object's output.
        /// </summary>
        public JsonSerializer.Array addArray(string key, JSONArray array = null)
        {
            if (array == null)
            {
                array = new JSONArray();
            }
            myObject.Add(key, array);
            return new Array(array);
        }

        public JsonSerializer.Array getArray(string key)
        {
            // The as-cast makes a missing key and a non-array value both return null.
            JSONArray array = myObject[key] as JSONArray;
            if (array == null)
            {
                return null;
            }

            return new Array(array);
        }

        public string serialize()
        {
            // Indents with four spaces.
            return myObject.ToString("    ");
        }

        public string serializeWithIndent(string indent)
        {
            return myObject.ToString(indent);
        }

        public string serializeWithoutIndent()
        {
            return myObject.ToString();
        }

        /// <summary>
        /// Replaces the wrapped object, so wrappers made earlier by addObject or getObject keep
        /// pointing at the old tree.
        /// </summary>
        public void unSerialize(string text)
        {
            myObject = (JSONObject)JSON.Parse(text);
        }

        public bool validate()
        {
            return myObject != null;
        }

        /// <summary>
        /// Reads from a file path via create without the safe flag, so a missing file throws
        /// FileNotFoundException.
        /// </summary>
        public static TSerializable unSerialize<TSerializable>(string filePath, TSerializable obj) where TSerializable : ISerializable
        {
            JsonSerializer serializer = JsonSerializer.create(filePath);
            obj.unSerialize(serializer);
            return obj;
        }

        /// <summary>
        /// safe turns a missing file into a logged warning and a null return instead of an
        /// exception.
        /// </summary>
        public static JsonSerializer create(string filePath, bool safe = false)
        {
            TextFile file = new TextFile(filePath);
            if (!file.exists())
            {
                if (safe)
                {
                    Debug.LogWarning("Cannot find file: " + filePath);
                    return null;
                }
                throw new System.IO.FileNotFoundException("Cannot find file: " + filePath);
            }
            string jsonText = file.read();
            JsonSerializer jsonSerializer = new JsonSerializer();
            jsonSerializer.unSerialize(jsonText);
            return jsonSerializer;
        }

        /// <summary>
        /// Treats filePath as a resource path under "Common", without an extension, and reads it
        /// through createFromTextFile.
        /// </summary>
        public static TSerializable unSerializeAsText<TSerializable>(string filePath, TSerializable obj) where TSerializable : ISerializable
        {
            JsonSerializer serializer = JsonSerializer.createFromTextFile(filePath);
            obj.unSerialize(serializer);
            return obj;
        }

        public static JsonSerializer createFromText(string text)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.unSerialize(text);
            return serializer;
        }

        /// <summary>
        /// Shortcut with parentPath "Common", so a missing asset throws unless mustExist is false.
        /// </summary>
        public static JsonSerializer createFromTextFile(string resPath, bool mustExist = true)
        {
            return JsonSerializer.createFromTextFile("Common", resPath, mustExist);
        }

		/// <summary>
		/// For ("Common", "cfg/game"), the method first reads
		/// "Assets/Resources/Common/cfg/game.txt" from disk and then tries
		/// Resources.Load("Common/cfg/game"). A null parentPath uses resPath as is. mustExist only
		/// controls whether the final miss throws or returns null.
		/// </summary>
		public static JsonSerializer createFromTextFile(string parentPath, string resPath, bool mustExist = true)
        {
			string path;
			if (parentPath == null)
			{
				path = resPath;
            }
            else
            {
                path = parentPath + "/" + resPath;
			}

            JsonSerializer serializer = null;
            // safe is true here, so a missing disk file returns null and the Resources fallback
            // runs.
            serializer = create("Assets/Resources/" + path + ".txt", true);

            if (serializer != null)
            {
                return serializer;
            }

            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                if (mustExist)
                {
                    throw new System.IO.FileNotFoundException("Cannot find file: " + path);
                }

                Debug.Log("Cannot find file: " + path);
                return null;
            }
            return JsonSerializer.createFromText(textAsset.text);
        }
	}
}
