/*
 * Deactivates its game object timeout seconds after each enable when shouldTimeout is set;
 * OnDisable cancels the pending call, so every reuse starts a fresh timer.
 */
using UnityEngine;

public class PooledGameObject : MonoBehaviour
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
