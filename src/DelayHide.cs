/// <summary>
/// Hides its GameObject once hideTime seconds have passed since it was last reset.
/// </summary>
public class DelayHide : UnityEngine.MonoBehaviour
{
	public float hideTime;
	float elapsed;

	public void resetHideTime(float time)
	{
		hideTime = time;
		reset();
	}

	public void reset()
	{
		elapsed = 0;
	}

	void Update()
	{
		elapsed += UnityEngine.Time.deltaTime;
		if (elapsed >= hideTime)
		{
			gameObject.SetActive(false);
		}
	}
}
