/*
 * Asset that stores one AnimationCurve, set in the inspector and read through Curve.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Curve Holder", menuName = "Animation Curve Holder", order = 1)]
public class AnimationCurveHolder : ScriptableObject
{
    public AnimationCurve Curve { get { return curve; } }

    [SerializeField] AnimationCurve curve;
}
