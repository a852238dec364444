/*
 * When shouldTimeout is set, deactivates its game object timeout seconds after each enable;
 * OnDisable cancels the pending Done, so a reused object starts a fresh timer.
 */
using UnityEngine;

public class PooledObject<T> : MonoBehaviour where T : UnityEngine.Object
{
    [SerializeField]
	private bool shouldTimeout;
    [SerializeField]
	private float timeout = 6f;

    private void OnEnable()
    {
        if (shouldTimeout)
        {
            Invoke("Done", timeout);
        }
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void Done()
    {
        gameObject.SetActive(false);
    }
}
