namespace ni.serialization
{
	/// <summary>
	/// A serializer that interfaces between the application (and an <see cref="ISerializable"/> object) and an archive.
	/// </summary>
	public interface ISerializer
	{
		/// <summary>
		/// Returns the whole archive as text; unSerialize takes text in the same form and rebuilds
		/// the archive from it.
		/// </summary>
		string serialize();
		void unSerialize(string text);
	}
}
