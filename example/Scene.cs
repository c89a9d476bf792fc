// The engine's part, and no more: the scene as the engine's editor would have made it, its
// scripts started, and its frames run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class Scene {
	public Control player;
	public List<EnemyLogic> enemies = new List<EnemyLogic>();
	public List<Character_Behaviour> npcs = new List<Character_Behaviour>();
	int frames;

	// A scene starts empty, at time 0, with no key held.
	public Scene () {
		foreach (GameObject old in Object.FindObjectsOfType<GameObject>()) {
			Object.Destroy(old);
		}
		Time.time = 0;
		Time.deltaTime = 0.1f;
		Input.SetKeys(new string[0]);
	}

	public virtual void make_database () {
		if (!File.Exists("InteractionDB.sqdb")) {
			dbAccess db = new dbAccess();
			db.OpenDB("InteractionDB.sqdb");
			db.BasicQuery(File.ReadAllText("InteractionDB.sql"), false);
			db.CloseDB();
		}
	}

	public virtual void load () {
		make_database();
		add_ground();
		add_player(Vector3.zero);
		add_camera(player.transform);
		add_enemy("Enemy 1", new Vector3(0, 0, 8));
		add_enemy("Enemy 2", new Vector3(15, 0, 0));
		add_npcs();
		call("Start");
	}

	// Wide and flat, just below the units.
	public virtual void add_ground () {
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0, -1, 0);
		ground.AddComponent<Collider>().size = new Vector3(200, 1, 200);
	}

	// A root object, a child collider with the tag, and a child model whose Animation has Attack,
	// not looping, and Walk and Stand; the model is returned.
	public virtual Transform add_unit (string name, string collider_tag, Vector3 position) {
		GameObject root = new GameObject(name);
		root.transform.position = position;
		GameObject collider = new GameObject(name + " collider");
		collider.tag = collider_tag;
		collider.transform.parent = root.transform;
		collider.AddComponent<Collider>();
		GameObject model = new GameObject(name + " model");
		model.transform.parent = root.transform;
		Animation animation = model.AddComponent<Animation>();
		animation.AddClip("Attack", 0.5f, false);
		animation.AddClip("Walk", 1, true);
		animation.AddClip("Stand", 1, true);
		return model.transform;
	}

	public virtual Control add_player (Vector3 position) {
		Transform model = add_unit("Player", "Player", position);
		player = model.parent.gameObject.AddComponent<Control>();
		player.@object = model;
		GameObject particles = new GameObject("AoE particles");
		particles.transform.parent = player.transform;
		player.aoe_particles = particles.AddComponent<ParticleSystem>();
		player.r_aoe_object = new GameObject("Marker");
		return player;
	}

	public virtual EnemyLogic add_enemy (string name, Vector3 position) {
		Transform model = add_unit(name, "Enemy", position);
		EnemyLogic enemy = model.parent.gameObject.AddComponent<EnemyLogic>();
		enemy.@object = model;
		enemies.Add(enemy);
		return enemy;
	}

	// The rig follows the target; its Main Camera looks down from high above it.
	public virtual FollowTransform add_camera (Transform target) {
		FollowTransform camera_rig = new GameObject("Camera rig").AddComponent<FollowTransform>();
		camera_rig.targetTransform = target;
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.parent = camera_rig.transform;
		camera.transform.position = new Vector3(0, 20, 0);
		camera.AddComponent<Camera>();
		return camera_rig;
	}

	// NPCs 1 to 10, tagged with their character IDs, in a row away from the fight.
	public virtual void add_npcs () {
		for (int id = 1; id <= 10; id++) {
			GameObject npc = new GameObject("NPC " + id);
			npc.tag = id.ToString();
			npc.transform.position = new Vector3(id * 4 - 22, 0, 40);
			npcs.Add(npc.AddComponent<Character_Behaviour>());
		}
	}

	// Calls the named method of every live script, as the engine calls Start and Update.
	public virtual void call (string method_name) {
		foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>()) {
			MethodInfo method = script.GetType().GetMethod(method_name);
			if (method != null) {
				method.Invoke(script, null);
			}
		}
	}

	// One frame of 0.1 s: the words of the line are the keys held, and "mouse X Y" sets the mouse.
	public virtual void frame (string line) {
		List<string> keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
		int mouse = keys.IndexOf("mouse");
		if (mouse >= 0) {
			Input.mousePosition = new Vector3(float.Parse(keys[mouse + 1], CultureInfo.InvariantCulture), float.Parse(keys[mouse + 2], CultureInfo.InvariantCulture), 0);
			keys.RemoveRange(mouse, 3);
		}
		Input.SetKeys(keys);
		frames++;
		// Counted from the frames, so that times such as 0.5 s are met exactly.
		Time.time = (float)(frames * 0.1);
		call("Update");
	}

	public virtual string state () {
		string line = "t " + number(Time.time) + " | Player ";
		line += player ? place(player.transform) + " facing " + number(player.transform.rotation.eulerAngles.y) + " health " + number(player.health) + " " + new[] { "Attack", "Walk", "Stand" }.FirstOrDefault(clip => player.@object.animation[clip].enabled) : "dead";
		foreach (EnemyLogic enemy in enemies) {
			line += " | " + enemy.gameObject.name + " " + (enemy ? place(enemy.transform) + " health " + number(enemy.health) : "dead");
		}
		line += " | marker " + (player.r_aoe_clone ? place(player.r_aoe_clone.transform) : "none") + " | NPCs";
		foreach (Character_Behaviour npc in npcs) {
			line += " " + npc.tag + " " + place(npc.transform);
		}
		return line;
	}

	// A position on the ground: (x, z).
	static string place (Transform transform) {
		return "(" + number(transform.position.x) + ", " + number(transform.position.z) + ")";
	}

	static string number (float value) {
		return value.ToString("0.0", CultureInfo.InvariantCulture);
	}
}
