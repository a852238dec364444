/*
 * Maps a SceneID to the Season of its classic stage. The two parts of stages 1 to 4 get spring,
 * summer, autumn and winter in turn.
 */
using UnityEngine;

namespace Briralio
{
    public static class SceneIDExtensions
    {
        public static Season GetSeason(this SceneID id)
        {
            Season s;

            switch (id)
            {
                case SceneID.ClassicStage1_1:
                case SceneID.ClassicStage1_2:
                    s = Season.Spring;
                    break;
                case SceneID.ClassicStage2_1:
                case SceneID.ClassicStage2_2:
                    s = Season.Summer;
                    break;
                case SceneID.ClassicStage3_1:
                case SceneID.ClassicStage3_2:
                    s = Season.Autumn;
                    break;
                case SceneID.ClassicStage4_1:
                case SceneID.ClassicStage4_2:
                    s = Season.Winter;
                    break;
                // Any SceneID not listed above, including new values, reports Season.None.
                default:
                    s = Season.None;
                    break;
            }

            return s;
        }
    }
}
