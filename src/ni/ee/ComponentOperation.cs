/*
 * Describes one pending add or remove for an entity. makeAdd and makeRemove set both fields; reset
 * drops the entity reference but leaves type as it was.
 */
namespace ni.ee {
	public class ComponentOperation {
		public enum Type {
			Add , Remove
		}
		
		public Type type;
		public Entity entity;
		
		public ComponentOperation() {
		}
		
		public void makeAdd(Entity entity) {
			this.type = Type.Add;
			this.entity = entity;
		}
		public void makeRemove(Entity entity) {
			this.type = Type.Remove;
			this.entity = entity;
		}
		
		public void reset() {
			this.entity = null;
		}
	}
}
