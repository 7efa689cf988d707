/*
 * Links an entity to its face object, face holder and Person, and tracks whether the worker is
 * parked.
 */
using ni.ee;
using ni.game.based;

namespace game.ee.components
{
    public class FaceComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(FaceComponent)).getIndex();
        
        public BaseObject myFace;
        public BaseObject myFaceHolder;
        public bool myIsParked;
        public Person myPerson;
        
        public FaceComponent() {}

        /// <summary>
        /// Marks the worker parked and hides only the face, unlike the Parking node, which also
        /// hides the person.
        /// </summary>
        public void parking()
        {
            this.myIsParked = true;
            this.myFace.setActive(false);
        }
        
    }
}
