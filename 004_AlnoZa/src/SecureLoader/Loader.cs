namespace SecureLoader
{
	/// <summary>
	/// The program's hidden texts by number. Nothing is decoded: each text is "s" followed by its number.
	/// </summary>
	static class Loader
	{
		public static string LoadEncryptedString(int key)
		{
			return "s" + key;
		}
	}
}
