/*
 * Entity component storing a 3D position in three separate floats, with a static type index.
 */
namespace ni.ee.components {
    public class PositionComponent : EntityComponent {
        public static int index = ComponentType.getFor(typeof(PositionComponent)).getIndex();

        public float x;
        public float y;
        public float z;
    }
}
