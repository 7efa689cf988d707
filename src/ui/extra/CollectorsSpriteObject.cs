/*
 * After normal creation, in the collectors edition, a sprite with a non-empty path reloads from
 * the same path under the Extra/ folder.
 */
using ni;
using ni.game.based;

namespace ui.extra
{
    public class CollectorsSpriteObject : SpriteObject
    {
        public CollectorsSpriteObject()
            : base()
        {

        }

        protected override void onCreated()
        {
            base.onCreated();
            if (SystemConstants.CollectorsEdition && !string.IsNullOrEmpty(myPath))
            {
                myPath = "Extra/" + myPath;
                setSprite(myPath);
            }
        }
    }
}
