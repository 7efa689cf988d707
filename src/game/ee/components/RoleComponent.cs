/*
 * Role string per entity, matched exactly by IsPersonRole and FindJob.
 */
using ni.ee;

namespace game.ee.components
{
    public class RoleComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(RoleComponent)).getIndex();
        public string myRole;
        public RoleComponent() {}
    }
}
