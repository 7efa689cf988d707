using ni.algo.collection;

namespace ni.ee {
	/// <summary>
	/// Passes the component changes of an entity to its engine. While the engine is updating the
	/// changes wait, so a system never sees its group change under it; the engine processes them
	/// after each system.
	/// </summary>
	public class ComponentOperationHandler {
		private BooleanInformer myDelayed;
		private ComponentOperationPool myOperationPool = new ComponentOperationPool();
		private AutoArray<ComponentOperation> myOperations = new AutoArray<ComponentOperation>(16);
		
		public ComponentOperationHandler(BooleanInformer delayed) {
			myDelayed = delayed;
		}
		
		public void add(Entity entity) {
			if (myDelayed.value()) {
				ComponentOperation operation = (ComponentOperation) myOperationPool.alloc();
				operation.makeAdd(entity);
				myOperations.add(operation);
			} else {
				entity.notifyComponentAdded();
			}
		}
		
		public void remove(Entity entity) {
			if (myDelayed.value()) {
				ComponentOperation operation = (ComponentOperation) myOperationPool.alloc();
				operation.makeRemove(entity);
				myOperations.add(operation);
			} else {
				entity.notifyComponentRemoved();
			}
		}
		
		public void processOperations() {
			for (int i = 0; i < myOperations.size(); i++) {
				ComponentOperation operation = myOperations.get(i);
				
				switch (operation.type) {
					case ComponentOperation.Type.Add:
						operation.entity.notifyComponentAdded();
						break;
					case ComponentOperation.Type.Remove:
						operation.entity.notifyComponentRemoved();
						break;
				}
				
				operation.reset();
				myOperationPool.dispose(operation);
			}
			myOperations.clear();
		}
	}
}
