namespace ni.ee {
	/// <summary>
	/// Logic that the engine runs on each update. Systems run in order of priority, the lowest first;
	/// a system that is not processing is skipped.
	/// </summary>
	public abstract class EntitySystem {
		public int priority;
		
		private bool myProcessing = true;
		
		public EntitySystem(int priority) {
			this.priority = priority;
		}
		
		public virtual void addedToEngine(EntityEngine engine) {
		}
		
		public virtual void removedFromEngine(EntityEngine engine) {
		}
		
		public virtual void update(float deltaTime) {
		}
		
		public bool checkProcessing() {
			return myProcessing;
		}
		
		public void setProcessing(bool processing) {
			myProcessing = processing;
		}
	}
}
