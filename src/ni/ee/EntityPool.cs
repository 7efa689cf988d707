/*
 * Pools entities for a PooledEntityEngine. Every entity it creates keeps a link to this pool and
 * to the shared component pools, and hands each removed component back to those pools. When the
 * pool takes an entity back, EntityDisposer removes all of the entity's components and then resets
 * the entity, so an entity that is allocated again starts out empty.
 */
using ni.algo.cache;

namespace ni.ee {
    public class EntityPool : ObjectsPool, ICreator {
        public class PooledEntity : Entity {
            /// <summary>
            /// The engine compares this against its own pool before returning an entity, so
            /// entities from another pool are never mixed in.
            /// </summary>
            public EntityPool myOwnerPool;
            private PooledEntityEngine.ComponentPools myComponentPools;

            public PooledEntity(EntityPool ownerPool, PooledEntityEngine.ComponentPools componentPools) {
                myOwnerPool = ownerPool;
                myComponentPools = componentPools;
            }

            /// <summary>
            /// Called for each component this entity drops, so the component is recycled instead of
            /// left for collection.
            /// </summary>
            protected override void onRemovedComponent(EntityComponent removeComponent) {
                myComponentPools.dispose(removeComponent);
            }
        }

        public class EntityDisposer : IDisposer {
            /// <summary>
            /// Components are cleared before the system reset, so the reset runs on an entity that
            /// no longer holds components.
            /// </summary>
            public void dispose(object obj) {
                var aEntity = obj as PooledEntity;
                aEntity.removeAllComponents();
                aEntity._system_reset();
            }
        }

        private PooledEntityEngine.ComponentPools myComponentPools;

        public EntityPool(int initialSize, PooledEntityEngine.ComponentPools componentPools) {
            myComponentPools = componentPools;
            // Registers this pool as creator and EntityDisposer as disposer. The null slot between
            // them is left empty.
            _init("EntityPool", initialSize, this, null, new EntityDisposer());
        }

        public object create(string allocator) {
            return new PooledEntity(this, myComponentPools);
        }

        public object create() {
            return new PooledEntity(this, myComponentPools);
        }

        public string getAllocatorName() {
            return string.Empty;
        }
    }    
}
