/*
 * Rocks a sprite back and forth around its z axis, but only while it is visible to a camera.
 */
using UnityEngine;

public class Sway : MonoBehaviour
{
    [SerializeField]
    private float speed = 0.5f;

    [SerializeField]
    private float magnitude = 1;

    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Its z value ping-pongs between 0 and magnitude degrees each frame. A flipped sprite negates
    /// the vector, mirroring the angle into the range −magnitude to 0.
    /// </summary>
    private Vector3 euler;

    private void Awake()
    {
        //init
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    //apply rotation
    private void Update()
    {
        //set euler
        euler.z = Mathf.PingPong(Time.time * speed, magnitude);

        //correct
        if (spriteRenderer && spriteRenderer.flipY) euler *= -1;

        //apply to transform
        transform.localEulerAngles = euler;
    }

    /// <summary>
    /// The visibility callbacks toggle Update, so an off-screen sprite stops rotating and keeps its
    /// last angle.
    /// </summary>
    private void OnBecameVisible()
    {
        this.enabled = true;
    }

    private void OnBecameInvisible()
    {
        this.enabled = false;
    }
}
