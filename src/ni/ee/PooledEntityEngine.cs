/*
 * An entity engine that recycles entities and components instead of allocating fresh ones.
 * Entities come from an EntityPool and components from ComponentPools, which keeps one pool per
 * concrete component type and creates each pool on first use. The same ComponentPools instance is
 * handed to the entity pool, so components removed from pooled entities go back to the pools that
 * created them. On removal, the engine's base bookkeeping runs first, and only then is the entity
 * returned to its pool.
 */
using System;
using System.Collections.Generic;
using ni.algo.cache;
using ni.algo.collection;

namespace ni.ee
{
    public class PooledEntityEngine : EntityEngine
    {
        private EntityPool myEntityPool;
        private ComponentPools myComponentPools;

        public PooledEntityEngine(int initialEntityPoolSize = 1024, int initialComponentPoolSize = 1024)
        {
            // The second argument is a maximum size, which ComponentPools does not store.
            myComponentPools = new ComponentPools(initialComponentPoolSize, 1024);
            myEntityPool = new EntityPool(initialEntityPoolSize, myComponentPools);
        }

        public override TComponent createComponent<TComponent>(Type componentType) {
            // The Type argument, not TComponent, decides which pool serves the request. TComponent
            // only sets the result type.
            return myComponentPools.alloc<TComponent>(componentType);
        }

        public override Entity createEntity() {
            return myEntityPool.alloc() as Entity;
        }

        protected override void removeEntityInternal(Entity entity) {
            // The base removal runs before pooling, so the entity is detached before the disposer
            // strips and resets it.
            base.removeEntityInternal(entity);
            var pooledEntity = entity as EntityPool.PooledEntity;
            // Skips entities that were not created by this engine's pool, such as plain Entity
            // instances, so they are never handed to the pool.
            if(pooledEntity != null && pooledEntity.myOwnerPool == myEntityPool)
                myEntityPool.dispose(pooledEntity);
        }

        /// <summary>
        /// Pool for one concrete component type, building new instances by reflection when it has
        /// none to reuse.
        /// </summary>
        private class ComponentPool : ObjectsPool, ICreator, IDisposer
        {
            private Type myType;
            public ComponentPool(Type type, int initialSize)
            {
                myType = type;
                _init(string.Empty, initialSize, this);
            }

            public object create(string allocator)
            {
                // Activator.CreateInstance needs a public parameterless constructor on the
                // component type, or it throws.
                return Activator.CreateInstance(myType);
            }

            public object create()
            {
                return Activator.CreateInstance(myType);
            }

            public string getAllocatorName()
            {
                return string.Empty;
            }
        }

        public class ComponentPools
        {
            private Dictionary<Type, ComponentPool> myPools;

            private int myInitialSize;
            public ComponentPools(int initialSize, int maxSize)
            {
                myInitialSize = initialSize;
                myPools = new Dictionary<Type, ComponentPool>();
            }

            /// <summary>
            /// Finds or lazily creates the pool for the given type. For example, the first alloc
            /// for PositionComponent creates a pool sized myInitialSize, and later calls reuse that
            /// pool.
            /// </summary>
            public T alloc<T>(Type type)
            {
                ComponentPool aPool;
                myPools.TryGetValue(type, out aPool);
                if (aPool == null)
                {
                    aPool = new ComponentPool(type, myInitialSize);
                    myPools.Add(type, aPool);
                }

                // Throws InvalidCastException if the pooled object is not assignable to T.
                return (T) aPool.alloc();
            }

            /// <summary>
            /// Looks up the pool by the component's runtime type. A component whose type was never
            /// allocated through alloc has no pool and is silently ignored.
            /// </summary>
            public void dispose(EntityComponent component)
            {
                if (component == null)
                    throw new exceptions.IllegalArgumentException("component cannot be null.");

                ComponentPool aPool;
                myPools.TryGetValue(component.GetType(), out aPool);
                if (aPool == null)
                    return;

                aPool.dispose(component);
            }
        }
    }
}
