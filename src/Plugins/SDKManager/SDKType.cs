/*
 * Holds one process-wide SDK type string set by init; it stays null until then.
 */
namespace Assets.Plugins.SDKManager
{
	public class SDKType
	{
		private static string value = null;

		public static void init (string value)
		{
			SDKType.value = value;
		}

		public static bool IsInited ()
		{
			return value != null;
		}

		public static string GetValue ()
		{
			return value;
		}

		public static bool IsFantiSDKManager ()
		{
			// Throws if init was not called first.
			return value.StartsWith ("29");
		}
	}
}
