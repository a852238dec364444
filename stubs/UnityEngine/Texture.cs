// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat and FilterMode: an image's size and settings; no pixels
// are kept (nothing is drawn).
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public class Texture : Object
	{
		internal Texture() { }

		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes the size of a PNG image from its header; false (size kept) for other data.</summary>
		internal bool ReadImageSize(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}
}
