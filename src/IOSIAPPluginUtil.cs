/*
 * Static iOS purchase calls for creating, buying and restoring; each body is empty.
 */
using LitJson;



public class IOSIAPPluginUtil
{
	public static void PLCreate(string[] productIdentifiers)
	{

	}

	public static void PLBuy(string productIdentifier)
	{

	}

	public static void PLRestoreIAP()
	{
	}
}
