// Stand-in for the Unity engine's Material: how a renderer is drawn (its main colour).
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}
}
