/*
 * Gives an enemy chase-and-attack behaviour. Each frame, unless its Attack clip is playing, it
 * scans search_range for colliders tagged Player and turns toward each one's parent. It walks
 * toward the target when it is between attack_range and chase_range, and strikes it through
 * SendMessage("ApplyDamage") when closer, at most once per aa_speed seconds. aa_time stores the
 * last strike's time for that cooldown.
 */
using UnityEngine;

[System.Serializable] public class EnemyLogic : MonoBehaviour {
	
	public Transform @object;
	public float health = 100;
	public float movespeed = 5;
	public float aa_damage = 20;
	public float aa_speed = 1;
	public float aa_time;
	public float search_range = 20;
	public float chase_range = 10;
	public float attack_range = 4;
	
	public virtual void Update () {
		if (@object.animation["Attack"].enabled == false) {
			Collider[] col = Physics.OverlapSphere(transform.position, search_range);
			for (var i=0; i<col.Length; i++) {
				if (col[i].tag == "Player") {
					var target = col[i].transform.parent.gameObject;
					@object.LookAt(target.transform);
					float distance = Vector3.Distance(col[i].transform.position, transform.position);
					// With the defaults, at 12 units away it only watches, at 7 it walks and at 3
					// it attacks.
					if (distance >= attack_range) {
						if (distance <= chase_range && distance >= 1f) {
							Vector3 dir = (target.transform.position - transform.position).normalized;
							transform.Translate(dir * Time.deltaTime * movespeed, Space.World);
						}
					}
					else {
						if (Time.time >= aa_time+aa_speed) {
							auto_attack(target);
						}
					}
				}
			}
		}
	}
	
	public virtual void auto_attack (GameObject character) {
		@object.animation.CrossFade("Attack");
		Debug.Log(character.transform);
        character.SendMessage("ApplyDamage", aa_damage, SendMessageOptions.DontRequireReceiver);
		aa_time = Time.time;
	}
	
	public virtual void ApplyDamage(float damage) {
		health -= damage;
		if (health <= 0) {
			Dead();
		}
	}
	
	public virtual void Main () {
	}
	
	public virtual void Dead() {
        Destroy(this.gameObject);
	}
}
