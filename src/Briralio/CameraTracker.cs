/*
 * Each LateUpdate moves the object toward the average target position, keeping its z. It covers
 * trackingSpeed times unscaled delta of the gap per frame; for example 5 * 0.02 gives 10%.
 */
using UnityEngine;

namespace Briralio
{
    public class CameraTracker : MonoBehaviour
    {
        [SerializeField] Transform[] targets;
        [SerializeField] float trackingSpeed = 5.0f;
        Vector3 targetPos;

        void LateUpdate()
        {
            var sum = Vector2.zero;
            for (int i = 0; i < targets.Length; i++)
            {
                sum += (Vector2)targets[i].position; 
            }
            sum /= targets.Length;
            targetPos = Vector2.Lerp(transform.position, sum, trackingSpeed * Time.unscaledDeltaTime);
            transform.position = new Vector3(targetPos.x, targetPos.y, transform.position.z);
        }
    }
}
