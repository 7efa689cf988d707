/*
 * Entity keeps at most one component per component type in three parallel structures. myComponents
 * is a sparse array indexed by the type's ComponentType index, myComponentsSet lists the attached
 * components, and myComponentBits marks occupied indices. addComponent and removeComponent change
 * all three through addInternal and removeInternal. They then report to componentOperationHandler
 * if one is set, and otherwise to the onComponentAdded or onComponentRemoved delegate.
 * _system_reset returns the entity to an empty state.
 */
using ni.algo.collection;
using ni.utils.bits;

namespace ni.ee {
	// Component-Entity-System. расширить этот класс для добавления каком-либо фичи (компонента) GameObject-у.
	// создано для легковесности моделей. так как MonoBehaviour - тяжелый класс из-за своей универсальности.
	public class Entity {
		public long FLAGS = 0L;
		
		// сущность, помеченная на удаление, не проходит по логике в системах,
		// и по истечении delay, спавнится на события OnDead
		public bool SCHEDULED_TO_REMOVE = false;
		
		// означает, что сущность еще не полностью удалена.
		public bool IN_REMOVING_PROCESS = false;
		
		/// <summary>
		/// Sparse array indexed by ComponentType index; slots for absent types hold null.
		/// </summary>
		private AutoArray<EntityComponent> myComponents;
		
		/// <summary>
		/// Dense list of attached components, used for the component count and by
		/// removeAllComponents.
		/// </summary>
		private AutoArray<EntityComponent> myComponentsSet;
		
		// можно положить, чтобы не считать заново.
		private Bits myComponentBits;
		
		// общий сет для других, кто хочет их использовать.
		// таким образом можно пометить в этих битах, что они принадлежат каким-то группам.
		private Bits myGroupBits;
		
		public delegate void OnComponentAdded(Entity entity, EntityComponent component);
		public delegate void OnComponentRemoved(Entity entity, EntityComponent component);
		
		public OnComponentAdded onComponentAdded;
		public OnComponentRemoved onComponentRemoved;
		
		/// <summary>
		/// When set, it takes the place of the delegates: add and remove are reported to it and the
		/// delegates are not called.
		/// </summary>
		public ComponentOperationHandler componentOperationHandler;
		
		public Entity() {
			_system_reset();
		}
		
		/// <summary>
		/// Puts fresh arrays and bit sets in place and clears both delegates;
		/// componentOperationHandler is not touched.
		/// </summary>
		public void _system_reset() {
			FLAGS = 0L;
			SCHEDULED_TO_REMOVE = false;
			IN_REMOVING_PROCESS = false;
			
			myComponents = new AutoArray<EntityComponent>(8);
			myComponentsSet = new AutoArray<EntityComponent>(8);
			
			myComponentBits = new Bits();
			myGroupBits = new Bits();
			
			onComponentAdded = null;
			onComponentRemoved = null;
		}
		
		public int getComponentsCount() {
			return myComponentsSet.size ();
		}
		
		/// <summary>
		/// Passes null as the component, so listeners can't tell which component changed.
		/// </summary>
		public void notifyComponentAdded() {
			if (onComponentAdded != null) {
				onComponentAdded(this, null);
			}
		}
		public void notifyComponentRemoved() {
			if (onComponentRemoved != null) {
				onComponentRemoved(this, null);
			}
		}

		/// <summary>
		/// Adding the instance already in its slot does nothing. If another component of the same
		/// type is present, it is removed through removeInternal without a remove notification, and
		/// only the add is reported.
		/// </summary>
		public Entity addComponent(EntityComponent component) {
			if (addInternal(component)) {
				if (componentOperationHandler != null) {
					componentOperationHandler.add(this);
				}else
				if (onComponentAdded != null) {
					onComponentAdded(this, component);
				}
			}
			return this;
		}
		
		public EntityComponent addComponentAndReturn(EntityComponent component) {
			addComponent (component);
			return component;
		}

		/// <summary>
		/// The cast throws InvalidCastException if the component isn't a TComponent.
		/// </summary>
		public TComponent addComponentAndReturn<TComponent>(EntityComponent component) where TComponent : EntityComponent
		{
			addComponent (component);
			return (TComponent)component;
		}

		/// <summary>
		/// Returns null when the type's index is outside the array or its slot is empty; otherwise
		/// returns the removed component. A notification is sent only when removeInternal actually
		/// cleared the slot.
		/// </summary>
		public EntityComponent removeComponent(System.Type type) {
			ComponentType componentType = ComponentType.getFor(type);
			
			int index = componentType.getIndex();
			if (myComponents.isIndexWithinBounds(index)) {
				EntityComponent component = myComponents.get(index);
				if (component != null) {
					if (removeInternal(index)) {
						if (componentOperationHandler != null) {
							componentOperationHandler.remove(this);
						}else
						if (onComponentRemoved != null) {
							onComponentRemoved(this, component);
						}
					}
				}
				
				return component;
			}
			
			return null;
		}
		
		// remove all components
		public void removeAllComponents() {
			// Walks from the end because each removeComponent call also removes that component
			// from myComponentsSet.
			for (int i = myComponentsSet.size () - 1; i >= 0; i --) {
				removeComponent(myComponentsSet[i].GetType());
			}
		}
		
		/// <summary>
		/// Indexes myComponents directly with no bounds or type check.
		/// </summary>
		public T getComponent<T>(int componentIndex) where T : EntityComponent
		{
			return (T)myComponents[componentIndex];
		}

		public T getComponent<T>(System.Type type) where T : EntityComponent {
			return getComponent<T>(ComponentType.getFor(type));
		}
		
		/// <summary>
		/// An index at or beyond the array's capacity yields null; a slot within capacity may still
		/// hold null.
		/// </summary>
		private T getComponent<T>(ComponentType componentType) where T : EntityComponent {
			int index = componentType.getIndex();
			if (index < myComponents.getCapacity()) {
				return (T)myComponents.get(componentType.getIndex());
			}
			return null;
		}
		
		public bool hasComponent(System.Type type) {
			return hasComponent(ComponentType.getFor(type));
		}
		
		public bool hasComponent(ComponentType componentType) {
			return myComponentBits.get(componentType.getIndex());
		}
		
		public Bits getComponentBits() {
			return myComponentBits;
		}
		
		public Bits getGroupBits() {
			return myGroupBits;
		}

		// internal
		protected bool addInternal(EntityComponent component) {
			System.Type type = component.GetType();

			EntityComponent componentToReplace = getComponent<EntityComponent> (type);
			if (component == componentToReplace) {
				return false;
			}
			
			int componentTypeIndex = ComponentType.getIndexFor(type);
			
			if (componentToReplace != null) {
				removeInternal(componentTypeIndex);
			}
			
			myComponentsSet.add(component);
			myComponents.set(componentTypeIndex, component);
			myComponentBits.set(componentTypeIndex);
			
			return true;
		}
		
		/// <summary>
		/// Hook for subclasses, called after the component's slot and bit have been cleared.
		/// </summary>
		protected virtual void onRemovedComponent(EntityComponent removeComponent) {
		}

		/// <summary>
		/// Returns false when the slot is empty, so callers send no notification.
		/// </summary>
		protected bool removeInternal(int componentTypeIndex) {
			EntityComponent component = myComponents.get(componentTypeIndex);
			if (component != null) {
				myComponentsSet.removeByValue(component);
				
				myComponents.set(componentTypeIndex, null);
				myComponentBits.clear(componentTypeIndex);
				
				onRemovedComponent(component);
				return true;
			}
			return false;
		}
	}
}
