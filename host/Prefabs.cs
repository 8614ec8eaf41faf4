// The prefabs the scripts load or instantiate, registered with the stand-in Resources by path; each is built once,
// as an asset, on its first load.
public static partial class Prefabs
{
	public static void Register()
	{
		RegisterGame();
		RegisterMenu();
	}
}
