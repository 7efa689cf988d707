using System;
using System.Collections.Generic;
using ni.algo.collection;

namespace ni.ee {
	/// <summary>
	/// Holds the entities and the systems, keeps the entity list of every group that a system asked
	/// for, and runs the systems on update.
	/// While it updates added entities and component changes are
	/// held back and applied after the current system, so systems never see their lists change.
	/// </summary>
	public class EntityEngine {
		private AutoArray<Entity> myEntities = new AutoArray<Entity>(64);
		private List<EntitySystem> mySystems = new List<EntitySystem>();
		private Dictionary<Group, AutoArray<Entity>> myGroups = new Dictionary<Group, AutoArray<Entity>>();
		
		private EntityOperationPool myEntityOperationPool = new EntityOperationPool();
		private AutoArray<EntityOperation> myEntityOperations = new AutoArray<EntityOperation>(16);
		private ComponentOperationHandler myComponentOperationHandler;
		
		private bool myUpdating = false;
		
		public EntityEngine() {
			myComponentOperationHandler = new ComponentOperationHandler(new UpdatingInformer(this));
		}
		
		public TComponent createComponent<TComponent>() where TComponent : EntityComponent {
			return createComponent<TComponent>(typeof(TComponent));
		}
		
		public virtual TComponent createComponent<TComponent>(Type componentType) where TComponent : EntityComponent {
			return (TComponent) Activator.CreateInstance(componentType);
		}
		
		public virtual Entity createEntity() {
			return new Entity();
		}
		
		public void addEntity(Entity entity) {
			if (myUpdating) {
				EntityOperation operation = (EntityOperation) myEntityOperationPool.alloc();
				operation.myEntity = entity;
				myEntityOperations.add(operation);
			} else {
				addEntityInternal(entity);
			}
		}
		
		/// <summary>
		/// The system runs from the next update, after every system of lower or equal priority.
		/// </summary>
		public void addSystem(EntitySystem system) {
			int index = 0;
			while (index < mySystems.Count && mySystems[index].priority <= system.priority) {
				index++;
			}
			mySystems.Insert(index, system);
			system.addedToEngine(this);
		}
		
		/// <summary>
		/// The returned list is kept up to date by the engine: entities join it when they get all the
		/// components of the group and leave it when they lose one.
		/// </summary>
		public AutoArray<Entity> getEntitiesFor(Group group) {
			AutoArray<Entity> entities;
			if (!myGroups.TryGetValue(group, out entities)) {
				entities = new AutoArray<Entity>(16);
				myGroups.Add(group, entities);
				
				for (int i = 0; i < myEntities.size(); i++) {
					Entity entity = myEntities.get(i);
					if (group.matches(entity)) {
						entities.add(entity);
						entity.getGroupBits().set(group.getIndex());
					}
				}
			}
			return entities;
		}
		
		public void update(float deltaTime) {
			myUpdating = true;
			try {
				for (int i = 0; i < mySystems.Count; i++) {
					EntitySystem system = mySystems[i];
					if (system.checkProcessing()) {
						system.update(deltaTime);
					}
					
					myComponentOperationHandler.processOperations();
					processPendingEntityOperations();
				}
			} finally {
				myUpdating = false;
			}
		}
		
		protected void addEntityInternal(Entity entity) {
			myEntities.add(entity);
			updateGroupMembership(entity);
			
			entity.onComponentAdded += onComponentChanged;
			entity.onComponentRemoved += onComponentChanged;
			entity.componentOperationHandler = myComponentOperationHandler;
		}
		
		/// <summary>
		/// The entity leaves all its groups and stops reporting its component changes to the engine.
		/// An entity that is not in the engine is left alone.
		/// </summary>
		protected virtual void removeEntityInternal(Entity entity) {
			if (!myEntities.removeByValue(entity)) {
				return;
			}
			
			entity.SCHEDULED_TO_REMOVE = false;
			entity.IN_REMOVING_PROCESS = true;
			updateGroupMembership(entity);
			
			entity.onComponentAdded -= onComponentChanged;
			entity.onComponentRemoved -= onComponentChanged;
			entity.componentOperationHandler = null;
			
			entity.IN_REMOVING_PROCESS = false;
		}
		
		private void onComponentChanged(Entity entity, EntityComponent component) {
			updateGroupMembership(entity);
		}
		
		private void updateGroupMembership(Entity entity) {
			foreach (KeyValuePair<Group, AutoArray<Entity>> pair in myGroups) {
				int groupIndex = pair.Key.getIndex();
				bool belongs = entity.getGroupBits().get(groupIndex);
				bool matches = !entity.IN_REMOVING_PROCESS && pair.Key.matches(entity);
				
				if (!belongs && matches) {
					pair.Value.add(entity);
					entity.getGroupBits().set(groupIndex);
				} else if (belongs && !matches) {
					pair.Value.removeByValue(entity);
					entity.getGroupBits().clear(groupIndex);
				}
			}
		}
		
		private void processPendingEntityOperations() {
			// Operations queued while these run are appended and done in the same pass.
			for (int i = 0; i < myEntityOperations.size(); i++) {
				EntityOperation operation = myEntityOperations.get(i);
				addEntityInternal(operation.myEntity);
				operation.myEntity = null;
				myEntityOperationPool.dispose(operation);
			}
			myEntityOperations.clear();
		}
		
		private class UpdatingInformer : BooleanInformer {
			private EntityEngine myEngine;
			
			public UpdatingInformer(EntityEngine engine) {
				myEngine = engine;
			}
			
			public bool value() {
				return myEngine.myUpdating;
			}
		}
	}
}
