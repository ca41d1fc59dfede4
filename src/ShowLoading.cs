using UnityEngine;
using DG.Tweening;

public class ShowLoading : MonoBehaviour
{
    public static ShowLoading Instance;

    public GameObject loadingObj;
	public Transform ani;

	float elapsedTime;
	const float loadingSpeed=20;

	private void Awake()
	{
		Instance = this;
	}
	// Use this for initialization
	void Start()
    {
        
    }

	public void ShowLoad(bool show)
	{
		loadingObj.SetActive(show);
		if (show)
		{
            // Moves to the top of its siblings so the spinner draws above the other UI.
            Instance.transform.SetAsLastSibling();
		}
		else
		{
			ani.DOKill(false);
		}
	}

	private void FixedUpdate()
	{
		elapsedTime += Time.fixedDeltaTime;
		// Turns in 30° steps, 12 per turn, advancing one step every 0.05 s at speed 20; the 0.6 s
		// wrap keeps elapsedTime small.
		ani.transform.rotation = Quaternion.Euler(0, 0, -((int)(elapsedTime*loadingSpeed)%12)*30);
        elapsedTime %= 0.6f;
	}
}
