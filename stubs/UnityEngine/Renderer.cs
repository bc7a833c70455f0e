// Stand-in for the Unity engine's Renderer: whether an object is drawn, and its own material.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Kept outside the component, so a clone gets its own material, as the engine's material getter gives.
		static readonly ConditionalWeakTable<Renderer, Material> materials = new ConditionalWeakTable<Renderer, Material>();

		public bool enabled { get; set; } = true;

		public Material material
		{
			get { return materials.GetValue(this, r => new Material()); }
		}
	}
}
