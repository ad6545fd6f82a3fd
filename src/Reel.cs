using UnityEngine;

public class Reel : MonoBehaviour
{
	[Range(1, 3)]
	public float TensionMeterMultiplier = 1f; // 1 is normal, values below 1 will decrease the rate of dangle and values above 1 will increase the rate of dangle

	void Start()
	{
	}
}
