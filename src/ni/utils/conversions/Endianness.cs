namespace ni.utils.conversions
{
	///<summary>
	/// Defines the endianness of a quantity, (applies mainly to integers or longs)
	/// </summary>
	public enum Endianness
	{
		///<summary> Little endian </summary>
		LittleEndian,

		///<summary> Big endian </summary>
		BigEndian
	}
}
