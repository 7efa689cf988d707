/*
 * Describes one font style (name, Unity font, size, style and color) and fills it from JSON. The
 * defaults are the name "System" and Arial at size 24 in white. unSerialize overwrites every
 * field, using empty strings or 0 for missing keys, so a sparse entry does not keep the defaults.
 */
using UnityEngine;
using ni.resources;
using ni.serialization;
using ni.utils.color;

namespace ni.fonts {
    public class NIFontStyle : ISerializable {

        public FontStyle myFontStyle;
        public string myName = "System";
        /// <summary>
        /// The initializer calls getFontByName, so every new instance resolves built-in Arial at
        /// construction.
        /// </summary>
        public Font myFont = getFontByName("Arial");
        public int mySize = 24;
        public Color myColor = Color.white;

        public void serialize(JsonSerializer serializer) {}

        public void unSerialize(JsonSerializer serializer) {
            myName = serializer.getString("name", string.Empty);
            var aFontName = serializer.getString("font", string.Empty);
            myFont = getFontByName(aFontName);
            // A missing fontSize yields 0, not the default 24.
            mySize = serializer.getInt("fontSize", 0);
            myFontStyle = SerializerHelper.fontStyleFromString(serializer.getString("fontStyle", string.Empty));
            myColor = ColorUtil.fromHex(serializer.getString("color", string.Empty));
        }

        
        public static Font getFontByName(string fontName) {
            if (fontName != "Arial") {
                // For any name other than "Arial", the font is first sought in the common
                // resources under "Fonts/". For example, "Roboto" is looked up as "Fonts/Roboto".
                // An empty name, which unSerialize passes when "font" is missing, also takes this
                // path.
                var aResource = Core.resourceManager.getCommonResource<Font>("Fonts/"+fontName);
                if (aResource != null) return aResource.resObject;
            }

            // Reached for "Arial" and whenever the resource lookup returns null.
            return (Font)Resources.GetBuiltinResource(typeof (Font), "Arial.ttf");
        }
    }
}
