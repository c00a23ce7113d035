/*
 * Fires hitscan shots with a magazine, a fire-rate cooldown and a timed reload. Each frame, Update
 * advances the cooldown and the reload countdown. On the owning client only, Update reads the
 * "GunShoot" button and toggles the gun button and the countdown text. GunShoot raycasts from
 * Bulletspawn, spawns muzzle and hit effects, and takes Damage off a player tank, an enemy or a
 * damage object, chosen by the tag of the hit object's parent; damage and kills are credited to
 * the CannonShoot on this object. Shoot sends GunShoot to all clients as an RPC when connected,
 * and calls it locally otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gun : MonoBehaviour {
	[Header ("Gun Script")]
	public Gun Instance;
	public Transform Bulletspawn;
	public GameObject Muzzle;
	public Transform MuzzlePoint;
	public float MaxBullets;
	public float RemainingBullets;
	public float ReloadTime;	
    float currentReloadProgress;

	bool IsReloading;
	public float Range;
	/// <summary>
	/// Seconds since the last shot, counted up by frame time and held at NextFire; GunShoot fires
	/// only when the two are equal, then resets it to 0.
	/// </summary>
	float currentFire;
	public float NextFire;
	public int Damage;
	public ETCButton GunButton;
	public Text ReloadTimeText;
	public AudioClip fireSoundClip;
	/// <summary>
	/// Reload countdown in seconds, shown in ReloadTimeText; reload() puts it back to ReloadTime
	/// when a reload ends.
	/// </summary>
	float ReloadT;
	private GameObject fireSoundSource; //!< Audio source for gun fire
    
	public GameObject Spark;
	public GameObject HitBlast;

	// Use this for initialization
	void Start () {
		// Instance is an instance field, so this only points the component at itself.
		Instance = this;
		IsReloading = false;
		RemainingBullets = MaxBullets;
		ReloadT = ReloadTime;
	}
	// Update is called once per frame
	void Update () {
		if (transform.GetComponent<PhotonView> ().isMine) {
			if (ETCInput.GetButtonUp ("GunShoot")) {
				GunShoot ();
			}
		}
		// For example, a countdown of 1.5 shows as "1.5sec".
		ReloadTimeText.text = ReloadT.ToString ("F1") + "sec";
		currentFire += Time.deltaTime;
		// The clamp is needed because GunShoot tests currentFire == NextFire; without it, the
		// timer would pass NextFire and the gun could never fire again.
		if (currentFire > NextFire) {
			currentFire = NextFire;
		}

		// An empty magazine starts a reload, which then runs each frame until ReloadT reaches
		// zero.
		if (RemainingBullets <= 0) {
			IsReloading = true;
		}
		if (IsReloading == true) {
			reload ();
			// Only the owner's UI is changed; the reload itself runs on every instance.
			if (transform.GetComponent<PhotonView> ().isMine) {
			GunButton.activated = false;			
            ReloadTimeText.gameObject.SetActive (true);
            }
		} else {
			if (transform.GetComponent<PhotonView> ().isMine) {
				GunButton.activated = true;
				ReloadTimeText.gameObject.SetActive (false);
			}
		}
	}
	public void Shoot() {
		if (PhotonNetwork.connected) {
			PhotonNetwork.RPC (
				transform.GetComponent<PhotonView> (),
				"GunShoot",
				PhotonTargets.All,
				true
			);
		} else {
			GunShoot ();
		}
	}

	[PunRPC]
	public void GunShoot () {
		// A shot needs no reload in progress, at least one round left, and a finished cooldown.
		if (!IsReloading && RemainingBullets > 0 && currentFire == NextFire) {
			// Raycast takes a direction plus a separate maximum distance, so scaling fwd by Range
			// does not change how far the ray reaches.
			var fwd = Bulletspawn.TransformDirection (Vector3.forward) * Range;
			RaycastHit hit;
			// On a miss, hit keeps its default: hit.transform is null and no blast is made.
			Physics.Raycast (Bulletspawn.position, fwd, out hit, Range);
			currentFire = 0f;
			RemainingBullets--;
			GameObject MuzzleFlash = Instantiate (Muzzle, MuzzlePoint.position, MuzzlePoint.rotation) as GameObject;
			if (hit.transform != null) {
				Instantiate (HitBlast, hit.point, Quaternion.identity);
			}
			// The TankHealth is looked up among the children of the hit collider's parent, not on
			// the collider itself.
			if (hit.transform != null && hit.transform.parent != null && hit.transform.parent.tag == "Player") {
				TankHealth Target = hit.transform.parent.GetComponentInChildren<TankHealth> ();
				Target.CurrentArmor -= Damage;
				transform.GetComponent<CannonShoot>().DamageDone += Damage;
				// Armor is clamped at zero, and the kill is counted only by the owning client.
				if (Target.CurrentArmor <= 0) {
					Target.CurrentArmor = 0;
				}
				if(Target.CurrentArmor == 0 && GetComponent<PhotonView>().isMine){
					transform.GetComponent<CannonShoot>().Kills +=1;
				}
				// The owner sends the new damage and kill totals, as a cannon hit does.
				if (GetComponent<PhotonView>().isMine) {
					transform.GetComponent<CannonShoot>().ChangePlayerProperties();
				}
			}
			// In this branch the kill is counted without an ownership check, and a damage number
			// pops up over the hit.
			if (hit.transform != null && hit.transform.parent != null && hit.transform.parent.tag == "Enemy") {
				EnemyHealth Target = hit.transform.parent.GetComponentInChildren<EnemyHealth>();
				Target.Armour -= Damage;
				transform.GetComponent<CannonShoot> ().DamageDone += Damage;
				PopManager.Instance.Pop (hit.transform, 1f, 1f, Damage.ToString (), Color.red);
				if (Target.Armour <= 0) {
					Target.Armour = 0;
					transform.GetComponent<CannonShoot> ().Kills += 1;
				}
			}

			// The spark effect spawned here is destroyed after 2 seconds.
			if (hit.transform != null && hit.transform.parent != null && hit.transform.parent.tag == "DamageObject") {
				DamageObject BarrelData = hit.transform.parent.GetComponentInChildren<DamageObject> ();
				BarrelData.Health -= Damage;
				PopManager.Instance.Pop (hit.transform, 1f, 1f, Damage.ToString (), Color.red);
				var Sparked = Instantiate (Spark, hit.transform.position, hit.transform.rotation);
				if (BarrelData.Health <= 0) {
					BarrelData.Health = 0;
				}
				Destroy (Sparked, 2f);
			}
			Destroy (MuzzleFlash, 1f);			
			PlayShootSound ();
		}
	}
	public void reload () {
		// The countdown runs on frame time. With ReloadTime 3, the magazine refills to MaxBullets
		// about 3 seconds after it empties.
		ReloadT -= Time.deltaTime;
		if (ReloadT <= 0) {
			IsReloading = false;
			ReloadT = ReloadTime;
			RemainingBullets = MaxBullets;
		}
	}
	public void PlayShootSound ()
    {
		// Skipped when muted. Otherwise each shot makes its own child AudioSource at a random
		// pitch from 0.9 to 1.2, destroyed after the clip's length.
		if (!GameAudio.Instance.Mute)
		{
			fireSoundSource = new GameObject("FireSound"); //! One instance for each sound
			fireSoundSource.transform.position = this.transform.position;
			fireSoundSource.transform.rotation = this.transform.rotation;
			fireSoundSource.transform.parent = this.transform;
			fireSoundSource.AddComponent<AudioSource>();
			fireSoundSource.GetComponent<AudioSource>().minDistance = 30;
			fireSoundSource.GetComponent<AudioSource>().clip = fireSoundClip;
			fireSoundSource.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.2f);
			fireSoundSource.GetComponent<AudioSource>().volume = 0.3f;
			fireSoundSource.GetComponent<AudioSource>().Play();
			Destroy(fireSoundSource, fireSoundSource.GetComponent<AudioSource>().clip.length);
		}
	}
}
