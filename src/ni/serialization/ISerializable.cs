namespace ni.serialization
{
	/// <summary>
	/// A serializable object that supports serialization and unserialization using a serializer.
	/// </summary>
	public interface ISerializable
	{
		/// <summary>
		/// Serialize all the required fields using the JsonSerializer.
		/// </summary>
		/// <param name="serializer">The serializer to be used.</param>
		void serialize(JsonSerializer serializer);

		/// <summary>
		/// Unserialize all the required fields from the serializer.
		/// </summary>
		/// <param name="serializer">The serializer to be used.</param>
		void unSerialize(JsonSerializer serializer);
	}
}
