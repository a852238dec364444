// Stand-in for UnityEngine.WWW: a download that is done at once; a file:// URL is read from disk. texture gives an
// image of the file's size (PNG header); the pixels are not kept, so Dispose has nothing to release.
using System.IO;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly byte[] m_Bytes;

		public WWW(string url)
		{
			const string FILE_SCHEME = "file://";
			if (url.StartsWith(FILE_SCHEME) && File.Exists(url.Substring(FILE_SCHEME.Length)))
				m_Bytes = File.ReadAllBytes(url.Substring(FILE_SCHEME.Length));
		}

		public override bool keepWaiting => false;

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.ReadImageSize(m_Bytes);
		}

		public void Dispose()
		{
		}
	}
}
