// Stand-in for UnityEngine.LayerMask: a bit mask of layers. The layer names are Unity's built-in ones and the game's
// own (Layers.cs), numbered from 8 as user layers are.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Enemy", "Obstruction", "Ledge", "Mount", "Heftable", "Background/Landscape", "Foreground/Landscape"
		};

		int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(s_Names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
