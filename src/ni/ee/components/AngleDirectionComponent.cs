/*
 * Entity component storing a single angle, with a static type index.
 */
namespace ni.ee.components {
    public class AngleDirectionComponent : EntityComponent{
        public static int index = ComponentType.getFor(typeof(AngleDirectionComponent)).getIndex();

        public float angle;
    }
}
