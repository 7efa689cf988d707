/*
 * Pools EntityOperation records, each tagged Add, Remove or RemoveAll and carrying one entity or
 * an array of entities. The pool starts with 256 slots and creates its records itself.
 */
using ni.algo.cache;

namespace ni.ee {
    public class EntityOperationPool : ObjectsPool, ICreator, IDisposer {
        public EntityOperationPool() {
            _init(string.Empty, 256, this);
        }

        public object create(string allocator) {
            return new EntityOperation();
        }

        public object create() {
            return new EntityOperation();
        }

        public string getAllocatorName() {
            return string.Empty;
        }
    }

    public class EntityOperation {
        public enum Type {
            Add, Remove, RemoveAll
        }

        /// <summary>
        /// Selects which operation the record describes and so which entity field applies.
        /// </summary>
        public Type myType;
        public Entity myEntity;
        public algo.collection.AutoArray<Entity> myEntities;
    }
}
