// Stand-in for UnityEngine.Material: the main colour and the shader values the game sets; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		/// <summary>A blank material.</summary>
		public Material() { }

		public Color color { get; set; } = Color.white;

		public void SetVector(string name, Vector4 value)
		{
			m_Vectors[name] = value;
		}
	}
}
