using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Asset wrapper so a single Sprite can be loaded by path, such as a season's calendar image.
    /// </summary>
    [CreateAssetMenu(fileName = "Sprite Holder", menuName = "Holder Sprite", order = 1)]
    public class Holder_Sprite : ScriptableObject
    {
        public Sprite m_Class;
    }
}
