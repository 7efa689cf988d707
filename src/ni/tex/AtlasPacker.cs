/*
 * Builds a texture atlas from PNG files. addFile and addPath collect the inputs, processFolders
 * expands each folder recursively into the file list, and createAtlas packs the result. Each file
 * is loaded through ResManager by its path relative to Assets/Resources/Common. The textures are
 * packed with Texture2D.PackTextures and written to the destination as a PNG plus a JSON file of
 * per-image UV rects, and an enum of the image names is generated.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ni.serialization;
using ni.utils.file;
using ni.utils.generators;

namespace ni.tex
{
    public class AtlasPacker
    {
        private List <string> myFolders = new List<string>();
        /// <summary>
        /// Explicit files and scanned files share this list, so its order sets both the packing
        /// order and the order of the enum names.
        /// </summary>
        private List <string> myFiles = new List<string>();        

        public AtlasPacker()
        {
        }

        public void addPath(string folder)
        {
            myFolders.Add(folder);    
        }

        public void addFile(string file)
        {
            myFiles.Add(file);
        }

        /// <summary>
        /// Appends to myFiles on each call, so calling it twice adds every scanned file a second
        /// time.
        /// </summary>
        public void processFolders()
        {
            for (int i = 0; i < myFolders.Count; ++i)
            {
                FileUtils.getFiles(myFiles, myFolders[i], "*.png", SearchOption.AllDirectories);
            }
        }

        public void createAtlas(string destinationPath, string atlasName)
        {
            string[] fileNames = new string[myFiles.Count];
            Texture2D[] textures = new Texture2D[myFiles.Count];
            for (int i = 0; i < myFiles.Count; ++i)
            {
                string file = myFiles[i];
                string folder = Path.GetDirectoryName(file);
                // Assumes each file path starts with "Assets/Resources/Common". For example,
                // "Assets/Resources/Common/ui/star.png" gives folder "ui" and resource path
                // "ui/star".
                folder = folder.Substring("Assets/Resources/Common".Length).TrimStart('/', '\\');
                string fileName = Path.GetFileNameWithoutExtension(file);
                fileNames[i] = fileName;
                textures[i] = Core.resourceManager.getResource<Texture2D>((folder.Length > 0 ? folder + "/" : "") + fileName).resObject;
            }

            JsonSerializer serializer = new JsonSerializer();
            JsonSerializer.Array jArray = serializer.addArray("uv", null);

            Texture2D tex = new Texture2D(1024, 1024);
            // Padding is 0 and the maximum size is 1024. The returned rects are in normalized UV
            // space and line up index for index with textures and fileNames.
            Rect[] rects = tex.PackTextures(textures, 0, 1024);
            tex.name = atlasName;
            tex.Apply();

            // Each entry stores the name plus x, y, w and h as floats between 0 and 1.
            for (int i = 0; i < rects.Length; i++)
            {
                Rect rect = rects[i];
                JsonSerializer jItem = jArray.addItem();
                jItem.add("n", fileNames[i]);
                jItem.add("x", rect.x);
                jItem.add("y", rect.y);
                jItem.add("w", rect.size.x);
                jItem.add("h", rect.size.y);
                Debug.LogError("" + fileNames[i] + " : x = " + rect.x + " y = " + rect.y + " w = " + rect.size.x + " h = " + rect.size.y);
            }

            TextFile textFile = new TextFile(destinationPath + "/" + tex.name + ".txt");
            textFile.write(serializer.serializeWithoutIndent());

            EnumGenerator.generateEnum("AtlasEnum", "SandboxAtlasEnum", fileNames, null);

            FileStream fileStream = new FileStream(destinationPath + "/" + tex.name + ".png", FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(tex.EncodeToPNG());
            binaryWriter.Close();
            fileStream.Close();
        }
    }
}
