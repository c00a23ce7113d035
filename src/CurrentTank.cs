using UnityEngine;

public class CurrentTank : MonoBehaviour
{
	public Transform ActiveTank;
	public int savedTank;
	public Transform T90;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Read every frame; only the index 0 is mapped, so other values leave ActiveTank
		// unchanged.
		savedTank = PlayerPrefs.GetInt("SelectedTank");

		if (savedTank == 0)
		{
			ActiveTank = T90;
		}
	}
}
