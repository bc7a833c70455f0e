// Stand-in for the Unity engine's LayerMask: a fixed table of the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layers = new string[32];

		static LayerMask()
		{
			layers[0] = "Default";
			layers[1] = "TransparentFX";
			layers[2] = "Ignore Raycast";
			layers[4] = "Water";
			layers[5] = "UI";
			layers[8] = "Track";
			layers[9] = "Cars";
			layers[14] = "Wheels";
			layers[15] = "Triggers";
		}

		// -1 when no layer has that name.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(layers, layerName);
		}
	}
}
