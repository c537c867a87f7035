namespace SylaRiaFramework
{
	// App-wide state.
	public static class App
	{
		// true while a share is meant to pay the boost reward
		public static bool isPostBoost;
	}
}
