/*
 * Tag names as string constants; each must match a tag defined in the project.
 */
using UnityEngine;

namespace Briralio
{
    public class Tags
    {
        public const string PLAYER = "Player";

        public const string ENEMY = "Enemy";

        public const string MAIN_CAMERA = "MainCamera";
    }
}
