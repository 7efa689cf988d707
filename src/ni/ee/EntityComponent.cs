namespace ni.ee {
	/// <summary>
	/// Data part of an entity. Subclasses hold only fields; systems hold the logic. Pooled engines
	/// create components through a public parameterless constructor.
	/// </summary>
	public class EntityComponent {
	}
}
