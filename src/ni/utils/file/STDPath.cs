namespace ni.utils.file {
	/// <summary>
	/// Project folders, relative to the working folder (the project root).
	/// </summary>
	public static class STDPath {
		public static string AssetsResourcesCommonTexturesPath {
			get { return "Assets/Resources/Common/Textures"; }
		}
	}
}
