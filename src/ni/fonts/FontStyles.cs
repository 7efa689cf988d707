/*
 * Holds named font styles and always includes a default "System" style created at construction. A
 * lookup by an unknown name falls back to that default. Styles are loaded from the "fontStyles"
 * array of a JSON serializer: each entry is parsed by NIFontStyle and stored under its own name.
 * serialize writes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.resources;
using ni.serialization;

namespace ni.fonts {
    public class FontStyles : ISerializable {
        private Dictionary<string, NIFontStyle> myFontStyles = new Dictionary<string, NIFontStyle>();

        public FontStyles() {
            // Put in first, so getFontStyle always has a fallback. A loaded style can never
            // replace it, because Add rejects duplicate keys.
            myFontStyles.Add("System", new NIFontStyle());
        }         

        public string[] getFontStyleNames() {
            var anArray = new string[myFontStyles.Count];
            // Names come back in the dictionary's enumeration order.
            myFontStyles.Keys.CopyTo(anArray, 0);
            return anArray;
        }

        public NIFontStyle getFontStyle(string styleName) {
            NIFontStyle aStyle;
            // A null name makes TryGetValue throw ArgumentNullException rather than fall back.
            myFontStyles.TryGetValue(styleName, out aStyle);
            if (aStyle == null) {
                return myFontStyles["System"];
            }
            return aStyle;
        }

        public void serialize(JsonSerializer serializer) {}

        public void unSerialize(JsonSerializer serializer) {
            var aFontStyles = serializer.getArray("fontStyles");
            if (aFontStyles != null) {
                for (var i = 0; i < aFontStyles.size(); i++) {
                    var aFontStyleSerializer = aFontStyles.getItem(i);
                    var aFontStyle = new NIFontStyle();
                    aFontStyle.unSerialize(aFontStyleSerializer);
                    // A duplicate name throws ArgumentException from Add. That includes an entry
                    // named "System" and any entry whose name is missing, since both clash with a
                    // key already present.
                    myFontStyles.Add(aFontStyle.myName, aFontStyle);
                }
            }
        }
    }
}
