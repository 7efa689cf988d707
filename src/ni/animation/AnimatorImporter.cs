/*
 * Converts sprite animation data into a one-line "meshAnimator" JSON text saved beside each source
 * as <name>MA.txt, then lists those texts as atlases. importAnimation walks
 * Assets/Resources/Common/Animation and sends .lua, .tpsheet and .json files to their converters;
 * each builds the same header (atlas, ver, format) and an objects array of named sequences of
 * frames. A second pass reads every .txt there, adds an atlas path for each file that has the
 * header, and writes Config/meshAnimator.txt. Sizes and pivots are pixels divided by 100, and the
 * sheet and JSON converters divide UVs by texture size.
 */
using System;
using System.IO;

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using ni.serialization;
using ni.utils.file;

namespace ni.animation
{
    public static class AnimatorImporter
    {
        /// <summary>
        /// Prefix of the Lua line that opens a sequence; the text after it, less the last three
        /// characters, is the sequence name.
        /// </summary>
        private const string BEGIN_SEQUENCE = "texinfo = createTextureInfoEx('";
        /// <summary>
        /// Prefix of the Lua line that closes a sequence and carries its frame rate.
        /// </summary>
        private const string BEGIN_SEQUENCE_INFO = "addTextureInfoExNodes(texinfo";
        /// <summary>
        /// The frame rate follows this text and runs up to the next closing parenthesis.
        /// </summary>
        private const string FRAMES = "frames, ";


        /// <summary>
        /// Reads the number right after key, ending at whichever of the next comma or space comes
        /// first, and divides it by scale. For "w=64, h=32" with key "w=" and scale 100, the comma
        /// wins and the result is 0.64; for "cu=0.25 cv=0.5" the space ends it. Parsing uses the
        /// invariant culture, so a dot is the decimal mark.
        /// </summary>
        private static float getValueFromLua(string line, string key, float scale = 1.0f)
        {
            int start = line.IndexOf(key) + key.Length;
            int end = line.IndexOf(",", start);
            int end2 = line.IndexOf(" ", start);
            // The space becomes the end only when one exists and it comes before the comma, or
            // when there is no comma.
            if (end2 >= 0 && (end < 0 || end > end2))
            {
                end = end2;
            }

            // If neither a comma nor a space follows the key, end stays -1 and Substring throws
            // ArgumentOutOfRangeException.
            return float.Parse(line.Substring(start, end - start), CultureInfo.InvariantCulture) / scale;
        }
        
        /// <summary>
        /// Parses one sequence whose header is at lines[index] and returns the index the caller
        /// should resume at. That is the line after the fps line, or index + 1 if no fps line is
        /// found; in that case the frames already added stay in the output with no fps entry.
        /// </summary>
        private static int importMeshAnimatorSequenceFromLua(JsonSerializer.Array sequences, string[] lines, int index)
        {
            string line = lines[index];
            // Strips the prefix and the last three characters, so "texinfo =
            // createTextureInfoEx('walk');" gives the name "walk".
            string name = line.Substring(BEGIN_SEQUENCE.Length, line.Length - BEGIN_SEQUENCE.Length - 3);

            JsonSerializer sequence = sequences.addItem();
            sequence.add("name", name);
            JsonSerializer.Array frames = sequence.addArray("frames");
            // Scans forward from the header; every line before the closing line that contains "u="
            // becomes one frame, and all other lines are ignored.
            for (int i = index + 1; i < lines.Length; i++)
            {
                line = lines[i].Trim();
                if (line.StartsWith(BEGIN_SEQUENCE_INFO))
                {
                    // For a line ending in "frames, 12)" the fps text is "12"; int.Parse throws if
                    // it is not a plain integer.
                    int start = line.IndexOf(FRAMES) + FRAMES.Length;
                    int end = line.IndexOf(")");
                    string fps = line.Substring(start, end - start);
                    int frameRate = int.Parse(fps);
                    sequence.add("fps", frameRate);
                    return i + 1;
                }
                else
                {
                    // Lines containing "u=" (which also matches "cu=") are frame lines. dx, dy, w
                    // and h are divided by 100, while u, v, cu and cv are stored as read.
                    if (line.Contains("u="))
                    {
                        JsonSerializer frame = frames.addItem();

                        frame.add("px", getValueFromLua(line, "dx=", 100.0f));
                        frame.add("py", getValueFromLua(line, "dy=", 100.0f));
                        frame.add("w", getValueFromLua(line, "w=", 100.0f));
                        frame.add("h", getValueFromLua(line, "h=", 100.0f));
                        frame.add("u", getValueFromLua(line, "u=", 1f));
                        frame.add("v", getValueFromLua(line, "v=", 1f));
                        frame.add("cu", getValueFromLua(line, "cu=", 1f));
                        frame.add("cv", getValueFromLua(line, "cv=", 1f));
                    }
                }
            }

            return index + 1;
        }

        /// <summary>
        /// Converts one Lua file and writes the result to &lt;name&gt;MA.txt in the same folder, so
        /// Anim/hero.lua becomes Anim/heroMA.txt.
        /// </summary>
        public static void importMeshAnimatorFromLua(string luaFile)
        {
            string directory = Path.GetDirectoryName(luaFile);
            string fileName = Path.GetFileNameWithoutExtension(luaFile);
            string outputFile = directory + "/" + fileName + "MA.txt";

            // Deleting first means the output holds only this run's result.
            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            // Same header as the other converters: atlas is the source file name without
            // extension, and a single object of that name collects every sequence.
            JsonSerializer infoFile = new JsonSerializer();
            infoFile.add("atlas", fileName);
            infoFile.add("ver", "1.0");
            infoFile.add("format", "meshAnimator");

            JsonSerializer.Array objects = infoFile.addArray("objects");
            JsonSerializer obj = objects.addItem();
            obj.add("name", fileName);
            obj.add("t", "object");
            JsonSerializer.Array sequences = obj.addArray("sequences");
            
            TextFile file = new TextFile(luaFile);
            string fileContent = file.read();
            string[] lines = fileContent.Split('\n');
            if (lines != null)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith(BEGIN_SEQUENCE))
                    {
                        // The helper returns the index to continue at; subtracting one offsets the
                        // loop's i++, so scanning resumes exactly there and the sequence's lines
                        // are not scanned again.
                        i = importMeshAnimatorSequenceFromLua(sequences, lines, i) - 1;
                    }
                }
            }
            
            TextFile result = new TextFile(outputFile);
            // Newlines and carriage returns are stripped so the output is a single line.
            result.write(infoFile.serializeWithoutIndent().Replace("\n", string.Empty).Replace("\r", string.Empty));
        }

        /// <summary>
        /// Converts a .tpsheet file. Sprite lines are grouped into sequences by the folder that
        /// holds each sprite, and every sequence gets a fixed 30 fps.
        /// </summary>
        public static void importMeshAnimatorFromTPSheet(string tpsheetFile)
        {
            string directory = Path.GetDirectoryName(tpsheetFile);
            string fileName = Path.GetFileNameWithoutExtension(tpsheetFile);
            string outputFile = directory + "/" + fileName + "MA.txt";

            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            JsonSerializer infoFile = new JsonSerializer();
            infoFile.add("atlas", fileName);
            infoFile.add("ver", "1.0");
            infoFile.add("format", "meshAnimator");

            JsonSerializer.Array objects = infoFile.addArray("objects");
            JsonSerializer obj = objects.addItem();
            obj.add("name", fileName);
            obj.add("t", "object");
            JsonSerializer.Array sequences = obj.addArray("sequences");
            
            TextFile file = new TextFile(tpsheetFile, System.Text.Encoding.ASCII);
            string fileContent = file.read();
            string[] lines = fileContent.Split('\n');

            // Maps each sequence name to its frames array, so frames from the same folder join one
            // sequence, kept in first-seen order.
            Dictionary<string, JsonSerializer.Array> seqName2Frames = new Dictionary<string, JsonSerializer.Array>();
            // Texture size stays 1 until a ":size=" line is read, so UVs stay in pixels for any
            // sprite line that comes before it.
            float texWidth = 1.0f;
            float texHeight = 1.0f;
            if (lines != null)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    // Lines containing "0;0;0;0" are taken as sprite lines; all other lines are
                    // only checked for the texture size.
                    if (line.Contains("0;0;0;0"))
                    {
                        // attrs[0] holds the name and the rectangle separated by ';', and attrs[1]
                        // holds the pivot. For "chars/walk/01;10;20;32;48 0.5;0.5" the sequence is
                        // "walk".
                        string[] attrs = line.Split(' ');
                        int lastSlash = attrs[0].LastIndexOf("/");
                        // The sequence name is the path segment just before the last slash. With
                        // only one slash, LastIndexOf gives -1 and nameStart is 0, so the first
                        // segment is used.
                        int nameStart = attrs[0].Substring(0, lastSlash).LastIndexOf("/") + 1;

                        string seqName = attrs[0].Substring(nameStart, lastSlash - nameStart);
                        
                        JsonSerializer.Array seqFrames;
                        
                        if (seqName2Frames.ContainsKey(seqName))
                        {
                            seqFrames = seqName2Frames[seqName];
                        }
                        else
                        {
                            JsonSerializer sequence = sequences.addItem();
                            sequence.add("name", seqName);
                            sequence.add("fps", 30);
                            seqFrames = sequence.addArray("frames");
                            seqName2Frames[seqName] = seqFrames;
                        }

                        string[] pivotValues = attrs[1].Split(';');
                        // rectValues[1..4] are x, y, width and height; the example gives w 0.32, h
                        // 0.48, and u as 10 divided by the texture width.
                        string[] rectValues = attrs[0].Split(';');

                        JsonSerializer frame = seqFrames.addItem();

                        frame.add("px", float.Parse(pivotValues[0], CultureInfo.InvariantCulture)); // no pivot in tpSheet
                        frame.add("py", float.Parse(pivotValues[1], CultureInfo.InvariantCulture)); // no pivot in tpSheet

                        frame.add("w", float.Parse(rectValues[3], CultureInfo.InvariantCulture) / 100f);
                        frame.add("h", float.Parse(rectValues[4], CultureInfo.InvariantCulture) / 100f);
                        frame.add("u", float.Parse(rectValues[1], CultureInfo.InvariantCulture) /texWidth);
                        frame.add("v", float.Parse(rectValues[2], CultureInfo.InvariantCulture) / texHeight);
                        frame.add("cu", float.Parse(rectValues[3], CultureInfo.InvariantCulture) / texWidth);
                        frame.add("cv", float.Parse(rectValues[4], CultureInfo.InvariantCulture) / texHeight);
                    }
                    else
                    {
                        if (line.Contains(":size="))
                        {
                            // Assumes the line starts with ":size="; ":size=1024x512" gives width
                            // 1024 and height 512.
                            string texSize = line.Substring(":size=".Length).Trim();

                            string[] values = texSize.Split('x');

                            texWidth = float.Parse(values[0], CultureInfo.InvariantCulture);
                            texHeight = float.Parse(values[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            TextFile result = new TextFile(outputFile);
            result.write(infoFile.serializeWithoutIndent().Replace("\n", string.Empty).Replace("\r", string.Empty));
        }

        /// <summary>
        /// Fills objects from parsed TexturePacker JSON. Each frame's filename, minus "frames/",
        /// splits into a type, an object name, a sequence name and a trailing frame part. Objects
        /// and sequences are created the first time they appear and reused after that. Each frame
        /// gets its pivot and size in pixels divided by 100, and UVs scaled to the meta size with a
        /// bottom-left origin.
        /// </summary>
        public static void importMeshAnimatorFromJSON_TexturePacker(string jsonFile, JsonSerializer json, JsonSerializer.Array objects)
        {
            Dictionary<string, JsonSerializer> name2Object = new Dictionary<string, JsonSerializer>();

            JsonSerializer meta = json.getObject("meta");
            JsonSerializer metaSize = meta.getObject("size");

            // Size is read as an int with a default of 0; a missing value leaves 0, and the float
            // UV divisions below then give infinity or NaN rather than throwing.
            float texWidth = metaSize.getInt("w", 0);
            float texHeight = metaSize.getInt("h", 0);

            JsonSerializer.Array frames = json.getArray("frames");
            if (frames != null)
            {
                Dictionary<string, JsonSerializer.Array> objectName2Sequences = new Dictionary<string, JsonSerializer.Array>();
                for (int i = 0; i < frames.size(); i++)
                {
                    JsonSerializer frame = frames.getItem(i);

                    string nameString = frame.getString("filename", string.Empty).Replace("frames/", string.Empty);
                    string[] nameList = nameString.Split(new char[] { '/'});

                    // The first segment becomes the object's "t" value and is removed from the
                    // list.
                    string type = nameList[0];
                    {
                        string[] subList = new string[nameList.Length - 1];
                        for (int subIndex=0; subIndex < subList.Length; ++subIndex)
                        {
                            subList[subIndex] = nameList[subIndex + 1];
                        }

                        nameList = subList;
                    }

                    // A flat name such as "hero_idle" splits on '_' into an object and a sequence;
                    // two parts are padded with an empty third, so the last entry still serves as
                    // the dropped frame part.
                    if(nameList.Length == 1)
                    {
                        nameList = nameList[0].Split('_');
                        if(nameList.Length == 2)
                        {
                            string[] extendedList = new string[3];
                            extendedList[0] = nameList[0];
                            extendedList[1] = nameList[1];
                            extendedList[2] = string.Empty;
                            nameList = extendedList;
                        }
                    }

                    JsonSerializer objectValue;
                    JsonSerializer.Array sequences;

                    // For example, "frames/sprite/hero/run/001.png" gives type sprite, object hero
                    // and sequence run.
                    string objectName = nameList[0];
                    if (name2Object.ContainsKey(objectName))
                    {
                        objectValue = name2Object[objectName];
                        sequences = objectValue.getArray("sequences");
                    }
                    else
                    {
                        objectValue = objects.addItem();
                        name2Object.Add(objectName, objectValue);

                        objectValue.add("name", objectName);
                        objectValue.add("t", type);
                        sequences = objectValue.addArray("sequences");
                    }

                    string sequenceName = nameList[1];
                    // Middle segments are appended with '/', and the last entry is never part of
                    // the name, so "sprite/hero/run/left/001" gives sequence "run/left".
                    if (nameList.Length > 2)
                    {
                        for (int nameIndex = 2; nameIndex < nameList.Length - 1; ++nameIndex)
                        {
                            sequenceName += "/" + nameList[nameIndex];
                        }
                    }



                    JsonSerializer.Array seqFrames;
                    // The key joins the object name and the sequence name, so the same sequence
                    // name under different objects keeps separate frames.
                    if (objectName2Sequences.ContainsKey(objectName + sequenceName))
                    {
                        seqFrames = objectName2Sequences[objectName + sequenceName];
                    }
                    else
                    {
                        JsonSerializer sequence = sequences.addItem();
                        sequence.add("name", sequenceName);
                        sequence.add("fps", 30);
                        seqFrames = sequence.addArray("frames");
                        objectName2Sequences[objectName + sequenceName] = seqFrames;
                    }

                    JsonSerializer pivot = frame.getObject("pivot");
                    JsonSerializer frameValue = frame.getObject("frame");
                    JsonSerializer spriteSourceSize = frame.getObject("spriteSourceSize");

                    float spriteWidth = spriteSourceSize.getFloat("w", 0);
                    float spriteHeight = spriteSourceSize.getFloat("h", 0);

                    JsonSerializer frameItem = seqFrames.addItem();

                    JsonSerializer sourceSize = frame.getObject("sourceSize");
                    // Rotated frames get "r" set and have the source width and height swapped, so
                    // the UV extent matches the rotated area in the texture.
                    if(frame.getBool("rotated"))
                    {
                        frameItem.add("r", 1);

                        float swapTemp = spriteWidth;
                        spriteWidth = spriteHeight;
                        spriteHeight = swapTemp;
                    }

                    // Pivot in units of 100 pixels, measured from the trimmed sprite's
                    // bottom-left. With source 100x100, pivot 0.5/0.5 and spriteSourceSize x 10, y
                    // 20, h 50: px = 0.5 - 0.1 = 0.4 and py = 0.5 - (100 - 50 - 20)/100 = 0.2.
                    float _px = sourceSize.getFloat("w") / 100* pivot.getFloat("x") - spriteSourceSize.getFloat("x") / 100;
                    float _py = sourceSize.getFloat("h") / 100* pivot.getFloat("y") - ((sourceSize.getFloat("h") - spriteSourceSize.getFloat("h") - spriteSourceSize.getFloat("y")) / 100);

                    {
                        frameItem.add("px", _px);
                        frameItem.add("py", _py);
                    }
                    

                    // Width and height come from the packed frame rectangle, divided by 100.
                    frameItem.add("w", frameValue.getFloat("w", 0) / 100);
                    frameItem.add("h", frameValue.getFloat("h", 0) / 100);

                    float UVX = frameValue.getFloat("x", 0) / texWidth;
                    // v flips a top-down y to a bottom-up origin: texture height 512, y 100 and
                    // sprite height 50 give v = 362/512, about 0.707.
                    float UVY = (texHeight - spriteHeight - frameValue.getFloat("y", 0)) / texHeight;
                    // The UV extent uses the possibly swapped spriteSourceSize dimensions, not the
                    // frame rectangle.
                    float UVW = spriteWidth / texWidth;
                    float UVH = spriteHeight / texHeight;

                    frameItem.add("u", UVX);
                    frameItem.add("v", UVY);
                    frameItem.add("cu", UVW);
                    frameItem.add("cv", UVH);
                }
            }
        }

        /// <summary>
        /// Converts one JSON file. Objects are filled only when a "meta" object is present;
        /// otherwise the output has the header and an empty objects array.
        /// </summary>
        public static void importMeshAnimatorFromJSONs(string jsonFile)
        {
            string directory = Path.GetDirectoryName(jsonFile);
            string fileName = Path.GetFileNameWithoutExtension(jsonFile);
            string outputFile = directory + "/" + fileName + "MA.txt";

            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            TextFile file = new TextFile(jsonFile, System.Text.Encoding.ASCII);
            string fileContent = file.read();

            JsonSerializer json = new JsonSerializer();
            json.unSerialize(fileContent);

            JsonSerializer infoFile = new JsonSerializer();
            infoFile.add("atlas", fileName);
            infoFile.add("ver", "1.0");
            infoFile.add("format", "meshAnimator");

            #region TexturePacker
            JsonSerializer.Array objects = infoFile.addArray("objects");
            //TexturePacker
            if (json.getObject("meta") != null)
            {
                importMeshAnimatorFromJSON_TexturePacker(jsonFile, json, objects);
            }
            //TexturePacker
            #endregion

            TextFile result = new TextFile(outputFile);
            result.write(infoFile.serializeWithoutIndent().Replace("\n", string.Empty).Replace("\r", string.Empty));
        }
        
        /// <summary>
        /// Adds one converted file to atlasesArray if it has atlas, ver and format fields, and logs
        /// each object's name and type through Debug.LogError.
        /// </summary>
        private static void processMeshAnimatorFile(string txtFile, JsonSerializer serializer, JsonSerializer.Array atlasesArray)
        {
            TextFile meshInfoFile = new TextFile(txtFile);
            string fileContent = meshInfoFile.read();

            JsonSerializer json = new JsonSerializer();
            json.unSerialize(fileContent);

            string atlas = json.getString("atlas", string.Empty);
            string ver = json.getString("ver", string.Empty);
            string format = json.getString("format", string.Empty);

            if (atlas == null || ver == null || format == null)
            {
                return;
            }

            // Path is the file's folder with '\' turned to '/' and the Common prefix removed, plus
            // the atlas name. Assets/Resources/Common/Animation/Hero/heroMA.txt with atlas hero
            // gives Animation/Hero/hero.
            string path = Path.GetDirectoryName(txtFile).Replace("\\", "/").Replace("Assets/Resources/Common/", string.Empty) + "/" + atlas;
            JsonSerializer atlasObj = atlasesArray.addItem();
            atlasObj.add("path", path);
            Debug.LogError("Path: " + path);

            JsonSerializer.Array objects = json.getArray("objects");
            for(int i = 0; i < objects.size(); ++i)
            {
                JsonSerializer obj = objects.getItem(i);
                Debug.LogError("object: " + obj.getString("name", string.Empty));
                Debug.LogError("t: " + obj.getString("t", string.Empty));
            }
        }

        /// <summary>
        /// Runs both passes. The conversion loop must finish first so that the .txt scan sees the
        /// freshly written MA files. The final list is written with indentation, unlike the
        /// one-line converter outputs.
        /// </summary>
        public static void importAnimation()
        {
            string[] allFiles = Directory.GetFiles("Assets/Resources/Common/Animation", "*.*", SearchOption.AllDirectories);
            foreach (string file in allFiles)
            {
                // Extension matching is case-sensitive, so files ending in .LUA or .Json are
                // skipped.
                if (file.EndsWith(".lua"))
                {
                    importMeshAnimatorFromLua(file);
                }
                else if (file.EndsWith(".tpsheet"))
                {
                    importMeshAnimatorFromTPSheet(file);
                }
                else if (file.EndsWith(".json"))
                {
                    importMeshAnimatorFromJSONs(file);
                }
            }

            JsonSerializer json = new JsonSerializer();
            JsonSerializer.Array atlasesArray = json.addArray("atlases");

            // Every .txt under the folder is read, including the MA files just written.
            allFiles = Directory.GetFiles("Assets/Resources/Common/Animation", "*.txt", SearchOption.AllDirectories);
            foreach (string file in allFiles)
            {
                processMeshAnimatorFile(file, json, atlasesArray);
            }

            string txtFile = "Assets/Resources/Common/Config/meshAnimator.txt";
            TextFile result = new TextFile(txtFile);
            result.write(json.serialize());


        }

    }
}
