// Stand-in for the game analytics plugin: design events are written to the log.
using System;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Console.WriteLine("[GA] event " + eventName);
			}
		}
	}
}
