/*
 * Fires a tank's main gun as an instant raycast hit, a physics projectile, or both, depending on
 * two flags. A reload counter fills each frame toward the reload time and drives three fill
 * images, and a shot only fires when the counter is full. Shoot rolls the damage once and, when
 * connected, sends it as an RPC so every client runs Shoot1 with the same number, applying hits,
 * effects, sound and recoil locally. Only the owning client wires the shared on-screen buttons to
 * this tank and publishes its damage and kill totals.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Timers;

public class CannonShoot : MonoBehaviour
{
	public bool ShootRaycast;
	public bool ShootProjectiles;
	/// <summary>
	/// Despite the name, this is the reload time in seconds; currentfirerate counts up from 0 to
	/// it, and a shot needs the two to be equal.
	/// </summary>
	public float nextFire;
	public float currentfirerate;
	public int Kills;
	public Transform BulletSpawn;
	public Transform Turrent;
	public Transform Explosion;
	public Image progressbar;
	public Rigidbody Projectile;
	public float Force;
	public Rigidbody Tank;
	public float RecoilForce=5000f;
	public float ShootPower;
	public float Range = 100f;
	private int Damage;
	public int LeastDamage;
	public int MaxDamage;
	public int DamageDone;
	private GameObject explosion;
	public AudioClip fireSoundClip;
	public AudioClip MetalImpactSound;
	private GameObject fireSoundSource;
	public ETCButton GunButton;
	public ETCButton CannonButton;
	public Text HitText;
	public bool DoesNotHasGun;
	public Image CrosshairReloadbar;
	public Image CrosshairCentreReload;

    // Use this for initialization
    void Start()
	{
		if (GunButton != null)
		{
		    // Only the owner's copy touches the shared control panel, so remote tanks in the scene
		    // leave its gun button and reload text alone.
		    if (transform.GetComponent<PhotonView>().isMine)
		    {
                GunButton.gameObject.SetActive(false);
                TankControls.Controls.ReloadTimeText.gameObject.SetActive(false);
            }
		    
        }

		// Starts fully loaded, so the first shot can fire at once.
		currentfirerate = nextFire;

        if (transform.GetComponent<PhotonView>().isMine)
		{
		   // The control buttons belong to a shared TankControls instance, so old handlers are
		   // cleared before these are added; otherwise one press would call every handler still
		   // attached.
		   TankControls.Controls.SetCannonButton.onClick.RemoveAllListeners();
		   TankControls.Controls.SetGunButton.onClick.RemoveAllListeners();
		   TankControls.Controls.ShootCannonButton.onUp.RemoveAllListeners();

		  TankControls.Controls.SetCannonButton.onClick.AddListener
		  (
		      () =>
		      {
		          SetCannonButtonOn();
		      }
		  );

		  TankControls.Controls.SetGunButton.onClick.AddListener
          (
          () =>
          {
              SetGunButtonOn();
          }
          );

		    TankControls.Controls.ShootCannonButton.onUp.AddListener
		    (
		        () =>
		        {
		            Shoot();
		        }
		    );

		    // Tanks flagged as having no gun hide both gun buttons instead of binding the Gun
		    // component.
		    if (!DoesNotHasGun)
		    {
                TankControls.Controls.ShootGunButton.onPressed.RemoveAllListeners();

                TankControls.Controls.ShootGunButton.onPressed.AddListener
                (
                    () =>
                    {
                        transform.GetComponent<Gun>().GunShoot();
                    }
                );
            }
            else
		    {
                TankControls.Controls.ShootGunButton.gameObject.SetActive(false);
                TankControls.Controls.SetGunButton.gameObject.SetActive(false);
            }
		}

	}

	// Update is called once per frame
	void Update()
	{
		BulletSpawn.rotation = BulletSpawn.parent.rotation;
		currentfirerate += Time.deltaTime;

		// Capping at exactly nextFire is what lets Shoot1 compare with ==.
		if (currentfirerate > nextFire)
		{
			currentfirerate = nextFire;
		}
		// The fill ratio runs from 0 to 1: with nextFire 2 and 1 s since firing, all three bars
		// read 0.5.
		progressbar.fillAmount = (currentfirerate / nextFire);
		CrosshairCentreReload.fillAmount = (currentfirerate / nextFire);
		CrosshairReloadbar.fillAmount = (currentfirerate / nextFire);

		// The named input button fires only on the owner's client; remote copies fire only when
		// the RPC arrives.
		if (transform.GetComponent<PhotonView>().isMine)
		{
			if (ETCInput.GetButtonUp("Shoot"))
			{
				Shoot();
			}
		}
	}

	/// <summary>
	/// Runs on every client through the RPC, so hits, damage and effects are applied once per
	/// client that receives it, all with the damage that the shooter rolled.
	/// </summary>
	[PunRPC]
	public void Shoot1(int damage)
	{
		Damage = damage;
		RaycastHit hit;

		Vector3 fwd = BulletSpawn.TransformDirection(Vector3.forward);

		// Each client checks its own counter, so the shot takes effect only where that copy has
		// reloaded; firing resets the counter to 0 below.
		if (currentfirerate == nextFire)
		{
			// Every client runs this shot, so each makes its own effects and removes them.
			GameObject MuzzleFlash = Instantiate(Resources.Load("Muzzle"), BulletSpawn.position, BulletSpawn.rotation) as GameObject;

			if (ShootRaycast)
			{
				// The return value is not used; when nothing is within Range, hit keeps a null
				// transform and the hit block below is skipped.
				Physics.Raycast(BulletSpawn.position, fwd, out hit, Range);

				Debug.DrawRay(BulletSpawn.position, fwd * Range, Color.red);

				if (hit.transform != null)
				{
					if (hit.transform)
					{
						explosion = (GameObject)Instantiate(Explosion.gameObject, hit.point, hit.transform.rotation);

						// Player tanks are hit on a TankCollider child, and the health script is
						// searched from that child's parent downward.
						if (hit.transform != null && hit.transform.parent != null && hit.transform.gameObject.layer == LayerMask.NameToLayer("TankCollider"))
						{
							TankHealth tankHealth = hit.transform.parent.GetComponentInChildren<TankHealth>();
							tankHealth.CurrentArmor -= Damage;
							DamageDone += Damage;

							// Armor is floored at 0, and a kill is counted only by the shooter's
							// own copy, so it is not counted once per client.
							if (tankHealth.CurrentArmor <= 0)
							{
								tankHealth.CurrentArmor = 0;
								if (GetComponent<PhotonView>().isMine)
								{
									Kills++;
								}
							}
							// The shooter's own client sends the new damage and kill totals right
							// away, so scoreboards update on every hit; the others keep their own
							// player's properties.
							if (GetComponent<PhotonView>().isMine)
							{
								ChangePlayerProperties();
							}

							if (!GameAudio.Instance.Mute)
							{
								GameObject soundSource = new GameObject("MetalSoundEffect");
								soundSource.transform.position = hit.transform.position;
								soundSource.AddComponent<AudioSource>();
								soundSource.GetComponent<AudioSource>().PlayOneShot(MetalImpactSound);
								// The source is removed once the impact clip has played.
								Destroy(soundSource, MetalImpactSound.length);
							}

							PopManager.Instance.Pop(hit.transform, 1.0f, 1f, Damage.ToString(), Color.red);
						}

						// AI enemies follow the same pattern, but here the kill is counted on
						// every client that runs the shot, and no properties are sent.
						if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemy"))
						{
							EnemyHealth enemyHealth = hit.transform.parent.GetComponentInChildren<EnemyHealth>();
							enemyHealth.Armour -= Damage;
							DamageDone += Damage;
							PopManager.Instance.Pop(hit.transform, 1.0f, 1f, Damage.ToString(), Color.red);

							if (enemyHealth.Armour <= 0)
							{
								enemyHealth.Armour = 0;
								Kills++;
							}
						}

						if (hit.transform.gameObject.layer == LayerMask.NameToLayer("DamageObject"))
						{
							hit.transform.GetComponent<DamageObject>().Health -= Damage;
						}
					}
				}

				Destroy(explosion, 1f);
			}

			if (ShootProjectiles)
			{
				// The projectile gets an instant speed of ShootPower along the barrel regardless
				// of its mass, and Set hands it the rolled damage and this shooter.
				var Bullet = Instantiate(Projectile, BulletSpawn.position, BulletSpawn.rotation) as Rigidbody;
				Bullet.AddForce(BulletSpawn.forward * ShootPower, ForceMode.VelocityChange);

				Bullet.GetComponent<Projectile>().Set(Damage, this);
			}

			// Recoil pushes opposite the turret's facing as an impulse, so a heavier tank moves less.
			Tank.AddForce(-Turrent.transform.forward * RecoilForce, ForceMode.Impulse);
			Destroy(MuzzleFlash, .5f);

			currentfirerate = 0;
            ShootingSoundEffect();
		}
	}

	public void Shoot()
	{
		// The int overload excludes the upper bound, so LeastDamage 10 and MaxDamage 20 give 10 to
		// 19.
		int damage = UnityEngine.Random.Range(LeastDamage,MaxDamage);
		// Online, the RPC reaches every player in the room now, not those who join later (the
		// true is for encryption); offline the shot runs directly.
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.RPC(transform.GetComponent<PhotonView>(), "Shoot1", PhotonTargets.All, true, damage);
		}
		else
		{
			Shoot1(damage);
		}
	}

	/// <summary>
	/// Fires along world forward from an unrotated spawn, with no damage set and no reload check or
	/// reset.
	/// </summary>
	public void TrailShoot()
	{
		var Bullet = Instantiate(Projectile, BulletSpawn.position, Quaternion.identity) as Rigidbody;
		Bullet.AddForce(Vector3.forward * ShootPower, ForceMode.VelocityChange);
	}


	/// <summary>
	/// The source is parented to the tank so the sound follows it, and its random pitch of 0.9 to
	/// 1.2 makes repeated shots vary; it is removed when the clip ends.
	/// </summary>
	void ShootingSoundEffect()
	{
		if (!GameAudio.Instance.Mute)
		{
			fireSoundSource = new GameObject("FireSound");
			fireSoundSource.transform.position = transform.position;
			fireSoundSource.transform.rotation = transform.rotation;
			fireSoundSource.transform.parent = transform;
			fireSoundSource.AddComponent<AudioSource>();
			fireSoundSource.GetComponent<AudioSource>().minDistance = 30f;
			fireSoundSource.GetComponent<AudioSource>().clip = fireSoundClip;
			fireSoundSource.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.2f);
			fireSoundSource.GetComponent<AudioSource>().Play();
			Destroy(fireSoundSource, fireSoundSource.GetComponent<AudioSource>().clip.length);
		}
	}

	public void SetGunButtonOn()
	{
		CannonButton.gameObject.SetActive(false);
		GunButton.gameObject.SetActive(true);
	    TankControls.Controls.ReloadTimeText.gameObject.SetActive(true);
	}

	public void SetCannonButtonOn()
	{
        GunButton.gameObject.SetActive(false);
	    TankControls.Controls.ReloadTimeText.gameObject.SetActive(false);
        CannonButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Publishes the selected tank under TM and the running DamageDone under DMG, and sets the
    /// player's score to the kill count.
    /// </summary>
    public void ChangePlayerProperties()
    {
	    var Props = new ExitGames.Client.Photon.Hashtable();
	    Props.Add("TM", GameData.SelectedTank);
	    Props.Add("DMG", DamageDone);

	    PhotonNetwork.player.SetScore(Kills);
	    PhotonNetwork.SetPlayerCustomProperties(Props);
    }
}
