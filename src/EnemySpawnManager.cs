/*
 * In campaign mode, follows the registered player tank, ends the game once its armour is gone
 * after spawning, and otherwise spawns networked enemy tanks whose type rises with the player's
 * kills. A repeating timer started in Start and Update each frame both run SelectEnemy, which
 * picks the prefab index and calls Spawn. Spawn drops each tank at a random spawn point and wires
 * up a floating health bar. SpawnedEnemy is pruned of destroyed tanks each frame so its count
 * tracks live enemies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EnemySpawnManager : MonoBehaviour {

	public Transform[] SpawnPoints;
    public List<GameObject> Enemies;
    public GameObject Player;
    
    /// <summary>
    /// Static, so the latest player kill count is shared by every instance.
    /// </summary>
    public static int Kills;

    public GameManager Campaignmanager;
    
    public List<GameObject> SpawnedEnemy;

    public int EnemySelect;
    public int playerHealth;

    public int NumberOfTanksSpawned;
    
    private int enemyspawnLimit;

    private int EnemyLevel;

	// Use this for initialization
    private void Start()
    {
        if (GameModes.Campaign)
        {
            // First call comes after 5 seconds, then one every 3 seconds.
            InvokeRepeating("SelectEnemy",5,3f);
        }
    }
	
	// Update is called once per frame
	private void Update () {

	    if (GameModes.Campaign)
	    {
	        if (CampaignTankSpawner.Instance.RegisteredPlayer != null)
	        {
	            Player = CampaignTankSpawner.Instance.RegisteredPlayer;
	        }

	        if (Player == null)
	        {
	            return;
	        }

	        // Read before this frame's pruning, so it can still include tanks destroyed since the
	        // last frame.
	        NumberOfTanksSpawned = SpawnedEnemy.Count;
	        Kills = Player.GetComponentInChildren<CannonShoot>().Kills;

	        playerHealth = Player.GetComponentInChildren<TankHealth>().CurrentArmor;

	        if ((playerHealth <= 0) && GameTime.HasPlayerSpawned)
	        {
	            Campaignmanager.GameOver();
	        }
	        else if ((playerHealth > 0) && GameTime.HasPlayerSpawned)
	        {
	            SelectEnemy();
	        }

            // Unity's null check is true for destroyed objects, so this drops dead tanks and lets
            // the count fall.
            SpawnedEnemy = SpawnedEnemy.Where(enemy => enemy != null).ToList();

        }
       
    }

    public void SelectEnemy()
    {
        // The checks run in order and later ones overwrite earlier ones: with 6 kills EnemySelect
        // becomes 0, then 1. Under 3 kills it keeps whatever value it had.
        if (Kills >= 3)
        {
            EnemySelect = 0;
        }
        if (Kills >= 5)
        {
            EnemySelect = 1;
        }
        if (Kills >= 7)
        {
            EnemySelect = 2;
        }
        if (Kills >=10)
        {
            EnemySelect = 3;
        }

        Spawn();

    }

    /// <summary>
    /// Spawns only while the tracked count is at most enemyspawnLimit, so the list can hold one
    /// more tank than that limit.
    /// </summary>
    public void Spawn()
    {
        // The repeating call comes here too, so no enemy spawns before the player is in or once
        // the player's armour is gone.
        if (NumberOfTanksSpawned <= enemyspawnLimit && playerHealth > 0)
        {
            // Integer Random.Range excludes its upper bound, so the index is always a valid spawn
            // point.
            int randomSpawnPointsNum = Random.Range(0, SpawnPoints.Length);
            // Photon loads the prefab by name from the EnemyTankNew resource folder, so each entry
            // in Enemies needs a matching resource there.
            GameObject Enemy = PhotonNetwork.Instantiate("EnemyTankNew/" + Enemies[EnemySelect].name, SpawnPoints[randomSpawnPointsNum].position, Quaternion.identity, 0);

            SpawnedEnemy.Add(Enemy);
            // Counted at once, so another call in the same frame sees this enemy.
            NumberOfTanksSpawned = SpawnedEnemy.Count;

            var Bar = FloatingBarManager.Instance.CreateFloatingBar();

            FloatingBar floatingBar = Bar.GetComponent<FloatingBar>();
            floatingBar.Target = Enemy.GetComponentInChildren<EnemyMovement>().TankTransform;

            int Armor = Enemy.GetComponentInChildren<EnemyHealth>().Armour;
            int MaxArmor = Enemy.GetComponentInChildren<EnemyHealth>().MaxArmour;

            Enemy.GetComponentInChildren<EnemyHealth>().Bar = Bar;

            floatingBar.HealthBar.maxValue = MaxArmor;
            floatingBar.HealthBar.value = Armor;
            floatingBar.Name.text = Enemy.name;
            // Shows armour as current over max, for example "40/100".
            floatingBar.HealthText.text = Armor.ToString() + "/" + MaxArmor.ToString();
        }
    }

}
