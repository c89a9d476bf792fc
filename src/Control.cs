/*
 * Drives the player character each frame from keyboard and mouse. WASD turns it to one of four
 * fixed headings and walks it forward, and Fire1 swings at whatever lies straight ahead. E pulses
 * damage around the character while its particles play, and Q places a damaging zone at the
 * clicked point. Each hit reaches its target through SendMessage("ApplyDamage"), and this class
 * answers the same message by losing health and dying. The aoe_* and r_aoe_* start and tick fields
 * carry each area attack's timing from the key press in Update to the per-frame tick methods.
 */
using UnityEngine;

[System.Serializable] public class Control : MonoBehaviour {
	
	public Transform @object;
	public float health = 100;
	public int movespeed = 10;
	
	public float aa_range = 7;
	public float aa_damage = 25;
	
	public ParticleSystem aoe_particles;
	public float aoe_range = 4;
	public float aoe_damage = 25;
	public float aoe_duration = 3;
	public float aoe_start; 
	public float aoe_ticks;
	
	public GameObject r_aoe_object;
	public GameObject r_aoe_clone;
	public bool r_aoe_exists = false;
	public float r_aoe_range = 4;
	public float r_aoe_damage = 10;
	public float r_aoe_duration = 3;
	public float r_aoe_start; 
	public float r_aoe_ticks;
	
	public virtual void Update () {
		// Walking is skipped while the Attack clip is enabled, so the character cannot move
		// mid-swing.
		if (@object.animation["Attack"].enabled == false) {
			bool moving = false;
			if (Input.GetKey("w")) {
				if (transform.rotation.eulerAngles.y != 0) {
					transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
				}
				moving = true;
			}
			else if (Input.GetKey("s")) {
				if (transform.rotation.eulerAngles.y != 180) {
					transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
				}
				moving = true;
			}
			// A/D is checked after W/S, so holding W and A sets the heading to 0 and then to 270
			// degrees, and the character walks along the A/D heading.
			if (Input.GetKey("a")) {
				if (transform.rotation.eulerAngles.y != 270) {
					transform.rotation = Quaternion.AngleAxis(270, Vector3.up);
				}
				moving = true;
			}
			else if (Input.GetKey("d")) {
				if (transform.rotation.eulerAngles.y != 90) {
					transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
				}
				moving = true;
			}
			if (moving) {
				transform.Translate(Vector3.forward * Time.deltaTime * movespeed);
				@object.animation.CrossFade("Walk");
			}
		}
		if (Input.GetButtonDown("Fire1")) {
			auto_attack();
		}
		// E starts a new cast only once the particles have stopped. An aoe_ticks of 0.5 puts the
		// first damage pulse half a second after the press.
		if (aoe_particles.isPlaying == false) {
			if (Input.GetKeyDown("e"))  {
				aoe_particles.Play();
				aoe_start = Time.time;
				aoe_ticks = 0.5f;
			}
		}
		else {
			aoe_attack();
		}
		if (r_aoe_exists == false) {
			if (Input.GetKeyDown("q"))  {
				r_aoe_exists = true;
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit, 1000)) {
					r_aoe_clone = (GameObject)Instantiate(r_aoe_object, hit.point, Quaternion.identity);
				}
				else {
					// A click that hits nothing clears the flag again, so no zone is ticked.
					r_aoe_exists = false;
				}
				r_aoe_start = Time.time;
				r_aoe_ticks = 0.5f;
			}
		}
		else {
			r_aoe_attack();
		}
		if (@object.animation["Attack"].enabled == false && Input.anyKey == false) {
			@object.animation.CrossFade("Stand");
		}
	}
	
	public virtual void auto_attack() {
		@object.animation.CrossFade("Attack");
		RaycastHit hit = new RaycastHit();
		// The ray has no length limit, and only the nearest collider counts; aa_range is checked
		// against its distance afterwards.
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit)) {
			if (hit.distance < aa_range && hit.transform.parent != null) {
                // Damage goes to the parent of the hit collider; one with no parent, such as a
                // wall, takes none.
                var enemy = hit.transform.parent.gameObject;
                enemy.SendMessage("ApplyDamage", aa_damage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public virtual void aoe_attack() {
		// With the defaults, pulses land at 0.5, 1.5 and 2.5 seconds. The cap at 3 and the
		// 3-second duration together allow three hits of 25.
		if (Time.time >= aoe_start + aoe_duration) {
			aoe_particles.Stop();
		}
		else {
			if (Time.time >= aoe_start + aoe_ticks) {
				if (aoe_ticks < 3) {
					aoe_ticks += 1;
					Collider[] col = Physics.OverlapSphere(transform.position, aoe_range);
					for (var i=0; i<col.Length; i++) {
						if (col[i].tag == "Enemy") {
							var enemy = col[i].transform.parent.gameObject;
							enemy.SendMessage("ApplyDamage", aoe_damage, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}
	}
	
	public virtual void r_aoe_attack() {
		if (Time.time >= r_aoe_start + r_aoe_duration) {
			DestroyImmediate(r_aoe_clone.gameObject, true);
			r_aoe_exists = false;
		}
		else {
			// There is no tick cap here, so the 3-second duration alone limits the zone to pulses
			// at 0.5, 1.5 and 2.5 seconds.
			if (Time.time >= r_aoe_start + r_aoe_ticks) {
				r_aoe_ticks += 1;
				Collider[] col = Physics.OverlapSphere(r_aoe_clone.transform.position, r_aoe_range);
				for (var i=0; i<col.Length; i++) {
					if (col[i].tag == "Enemy") {
						var enemy = col[i].transform.parent.gameObject;
						enemy.SendMessage("ApplyDamage", r_aoe_damage, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
	
	public virtual void ApplyDamage(float damage) {
		health -= damage;
		if (health <= 0) {
			Dead();
		}
	}
	
	public virtual void Dead() {
        Destroy(this.gameObject);
	}
	
	public virtual void Main () {
	}
}
