using UnityEngine;

/// <summary>
/// A tank in the garage: the stats the garage shows, its prices and its model.
/// </summary>
public class Tank : MonoBehaviour {
	public string Tankname;
	public string Country;
	public int Tier;
	public int Armour;
	public float Speed;
	public float TurretRotationSpeed;
	public float CannonShootPower;
	public float CannonReloadTime;
	public float GunShootPower;
	public float GunReloadTime;
	public int GunCapacity;
	public int PriceInCash;
	public int PriceInCoins;
	public GameObject TankObject;
	public bool IsBought;

	void Update () {
		IsBought = GameData.BoughtTanks.Contains (Tankname);
	}
}
