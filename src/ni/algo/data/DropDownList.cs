using System;

namespace ni.algo.data
{
	/// <summary>
	/// An inspector field holding one value of an enumeration registered in Core under enumName
	/// (Core.registerEnumerationValue); the editor offers those values as a drop-down list.
	/// </summary>
	[Serializable]
	public class DropDownList
	{
		public string enumName;
		public string value = string.Empty;

		public DropDownList(string enumName)
		{
			this.enumName = enumName;
		}
	}
}
