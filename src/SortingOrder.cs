using UnityEngine;

[DisallowMultipleComponent]
public class SortingOrder : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public int sortingAddition = 0;

	// make a pivot for the sprite the desired Y
	private const float sortingFudge = -1000f;

	private void Start()
	{
		if (!spriteRenderer)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// run once before we start updating each frame
		UpdateSortingOrder(this, System.EventArgs.Empty);
	}

	private void OnDestroy()
	{

	}

	private void Update()
	{
		// sortingAddition is added to Y before scaling, so 1 shifts the order by -1000.
		spriteRenderer.sortingOrder = Mathf.RoundToInt((transform.position.y+sortingAddition) * sortingFudge);
	}

	private void UpdateSortingOrder(object sender, System.EventArgs e)
	{
		spriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * sortingFudge);
	}
}
