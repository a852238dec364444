using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Shows one PNG picked at random from StreamingAssets/Paintings, chosen once in Start.
    /// </summary>
    public class Painting : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// E.g. a 104 by 52 image covers 2 by 1 world units.
        /// </summary>
        private const int PIXELS_PER_UNIT = 52;

        private void Start()
        {
            //grab paintings directory
            string paintingsDir = Path.Combine(Application.streamingAssetsPath, "Paintings");
            DirectoryInfo dir = new DirectoryInfo(paintingsDir);

            //get all png files (.jpgs supposedly not supported???)
            FileInfo[] files = dir.GetFiles("*.png");

            //nothing to show
            if (files.Length == 0) return;

            //get a random from all of those available
            int rand = Random.Range(0, files.Length);

            //get the reference to the file
            FileInfo file = files[rand];
            
            //start coroutine based on specific file name
            StartCoroutine(LoadSprite(Path.Combine(paintingsDir, file.FullName)));
        }

        /// <summary>
        /// file.FullName is absolute, so Path.Combine returns it unchanged and this receives an
        /// absolute path.
        /// </summary>
        public IEnumerator LoadSprite(string absoluteImagePath)
        {
            //patch path
            string finalPath = "file://" + absoluteImagePath;

            //generate sprite
            WWW localFile = new WWW(finalPath);
            yield return localFile;
            Texture2D downloaded = localFile.texture;
            // The pixels go into a fresh ARGB32 texture without mipmaps; the decoded texture is
            // destroyed once its size is read.
            Texture2D tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.ARGB32, false);
            Destroy(downloaded);
            // Point filtering keeps the pixels sharp when scaled.
            tex.filterMode = FilterMode.Point;
            localFile.LoadImageIntoTexture(tex);
            localFile.Dispose();
            // Pivot at the centre of the image.
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), 0.5f * Vector2.one, PIXELS_PER_UNIT);

            //set values sprite
            if (sprite)
            {
                spriteRenderer.sprite = sprite;
            }
        }
    }
}
