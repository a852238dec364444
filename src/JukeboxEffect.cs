/*
 * Cycles a sprite's hue by writing a ping-ponging value into the x component of _HSVAAdjust on a
 * per-object copy of its material.
 */
using UnityEngine;

public class JukeboxEffect : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private float hueShiftSpeed = 1;

    private Material instanceMat;
    private Vector4 propVector;

    private const string PROPERTY_NAME = "_HSVAAdjust";

    /// <summary>
    /// Copying the shared material keeps the hue change from reaching every sprite that uses it.
    /// OnDestroy frees the copy.
    /// </summary>
    private void Start()
    {
        //assign instance material to this instance
        instanceMat = Instantiate(spriteRenderer.sharedMaterial);
        spriteRenderer.material = instanceMat;
    }

    /// <summary>
    /// PingPong sweeps 0 to 1 and back, so with hueShiftSpeed 1 a full cycle takes two seconds. The
    /// vector's other components stay at zero.
    /// </summary>
    private void Update()
    {
        //set property
        float hue = Mathf.PingPong(Time.time * hueShiftSpeed, 1);

        //change field to change members
        propVector.x = hue;
        instanceMat.SetVector(PROPERTY_NAME, propVector);
    }

    private void OnDestroy()
    {
        Destroy(instanceMat);
    }
}
