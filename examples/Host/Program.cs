// The example host: stands in for the engine's player, building the scenes and prefabs it would load.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
