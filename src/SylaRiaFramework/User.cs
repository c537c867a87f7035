namespace SylaRiaFramework
{
	// The player's own data.
	public static class User
	{
		public static int chip;
		public static bool isMyDevice = false;
	}
}
