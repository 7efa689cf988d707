/*
 * Per-entity animation state: the requested name, the playing name, a play flag and the current
 * tool, with defaults that reset restores.
 */
using ni.ee;

namespace game.ee.components
{
    public class AnimationComponent : EntityComponent {
    
        public static int index = ComponentType.getFor(typeof(AnimationComponent)).getIndex();
        public string myAnimation = string.Empty;
        public string mySetAnimation = "run";
        public string myDefaultAnimation = "run";        
        public string myTool = string.Empty;
        public string myDefaultTool = string.Empty;
        public bool myPlay;
        
        public AnimationComponent() {}


        /// <summary>
        /// Clears the playing name and the play flag but keeps the requested name, and puts the
        /// tool back to its default.
        /// </summary>
        public void reset()
        {
            this.myAnimation = string.Empty;
            this.myPlay = false;
            this.myTool = this.myDefaultTool;
        }
    }
}
