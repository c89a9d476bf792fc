/*
 * Tests the player's Control, the enemies' EnemyLogic and the camera rig's FollowTransform by
 * running Scene frames of 0.1 s, with each frame's words as the keys held. Each test adds only the
 * units it needs to a fresh Scene, and Start is called only where a test needs it. After n frames
 * Time.time is n × 0.1, so each assertion's time follows from the number of frames run before it.
 */
using UnityEngine;
using Xunit;

// The engine's time, keys and scene are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests {
	/// <summary>
	/// Made anew for each test, so every object left by an earlier test is destroyed and time and
	/// keys are reset.
	/// </summary>
	Scene scene = new Scene();

	/// <summary>
	/// Empty frames release every key, so the next press counts as GetKeyDown again.
	/// </summary>
	void frames (int count) {
		for (int i = 0; i < count; i++) {
			scene.frame("");
		}
	}

	[Fact]
	public void keys_snap_the_facing_and_move_the_player_but_not_while_Attack_plays () {
		Control player = scene.add_player(Vector3.zero);
		scene.frame("d");
		Assert.Equal(90, player.transform.rotation.eulerAngles.y);
		Assert.Equal(1, player.transform.position.x, 4);
		Assert.True(player.@object.animation["Walk"].enabled);
		scene.frame("w a");
		Assert.Equal(270, player.transform.rotation.eulerAngles.y);
		Assert.Equal(0, player.transform.position.x, 4);
		scene.frame("");
		Assert.True(player.@object.animation["Stand"].enabled);
		// Of these two frames with d held, the player ends only one unit further, so the attack
		// holds back one of the moves.
		scene.frame("d Fire1");
		scene.frame("d");
		Assert.Equal(1, player.transform.position.x, 4);
	}

	[Fact]
	public void Fire1_hurts_only_the_first_collider_ahead () {
		scene.add_player(Vector3.zero);
		EnemyLogic near = scene.add_enemy("Near", new Vector3(0, 0, 3));
		EnemyLogic behind = scene.add_enemy("Behind", new Vector3(0, 0, 5));
		// Raycast keeps only the nearest hit, so Behind, two units further along the same line, is
		// passed over.
		scene.frame("Fire1");
		Assert.Equal(75, near.health);
		Assert.Equal(100, behind.health);
	}

	[Fact]
	public void E_hits_enemies_in_range_three_times_and_cannot_be_recast () {
		Control player = scene.add_player(Vector3.zero);
		EnemyLogic near = scene.add_enemy("Near", new Vector3(0, 0, 2));
		EnemyLogic away = scene.add_enemy("Away", new Vector3(12, 0, 0));
		// Cast at t 0.1; the first hit lands at t 0.6, and a second press at t 1.1 leaves
		// aoe_start at 0.1.
		scene.frame("e");
		frames(4);
		Assert.Equal(100, near.health);
		scene.frame("");
		Assert.Equal(75, near.health);
		frames(4);
		scene.frame("e");
		Assert.Equal(0.1f, player.aoe_start);
		frames(5);
		Assert.Equal(50, near.health);
		frames(14);
		Assert.Equal(25, near.health);
		Assert.True(player.aoe_particles.isPlaying);
		scene.frame("");
		Assert.False(player.aoe_particles.isPlaying);
		Assert.Equal(100, away.health);
	}

	[Fact]
	public void Q_places_a_marker_that_hurts_for_its_duration_then_goes () {
		scene.add_ground();
		Control player = scene.add_player(Vector3.zero);
		scene.add_camera(player.transform);
		scene.call("Start");
		EnemyLogic beside = scene.add_enemy("Beside", new Vector3(15, 0, 0));
		// The camera stands 20 above the player, so the ray falls at x 1000, outside the 200-wide
		// ground, and nothing is placed.
		scene.frame("mouse 1000 0 q");
		Assert.False(player.r_aoe_exists);
		scene.frame("");
		// The empty frame before this one releases q; the ray down from (15, 2) misses Beside's
		// box, which spans z −0.5 to 0.5, and meets the ground's top at y −0.5.
		scene.frame("mouse 15 2 q");
		Assert.Equal(new Vector3(15, -0.5f, 2), player.r_aoe_clone.transform.position);
		frames(29);
		Assert.True(player.r_aoe_clone);
		scene.frame("");
		Assert.False(player.r_aoe_clone);
		Assert.Equal(70, beside.health);
		scene.frame("q");
		Assert.True(player.r_aoe_clone);
	}

	[Fact]
	public void damage_down_to_0_destroys_the_enemy_and_the_player () {
		Control player = scene.add_player(Vector3.zero);
		player.health = 20;
		EnemyLogic ahead = scene.add_enemy("Ahead", new Vector3(0, 0, 2));
		ahead.health = 25;
		scene.add_enemy("Behind", new Vector3(0, 0, -2));
		scene.frame("Fire1");
		Assert.False(ahead);
		Assert.Single(Physics.OverlapSphere(Vector3.zero, 5), c => c.tag == "Enemy");
		frames(9);
		Assert.False(player);
		Assert.DoesNotContain(Physics.OverlapSphere(Vector3.zero, 5), c => c.tag == "Player");
	}

	[Fact]
	public void enemies_chase_within_chase_range_turn_within_search_range_and_attack_at_aa_speed () {
		Control player = scene.add_player(Vector3.zero);
		EnemyLogic chaser = scene.add_enemy("Chaser", new Vector3(0, 0, 8));
		EnemyLogic watcher = scene.add_enemy("Watcher", new Vector3(15, 0, 0));
		// A turned enemy still moves straight at the player.
		chaser.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		// Five units a second: one frame moves the chaser from z 8 to 7.5, while Watcher only
		// turns its model toward −x.
		scene.frame("");
		Assert.Equal(7.5f, chaser.transform.position.z, 4);
		Assert.Equal(new Vector3(15, 0, 0), watcher.transform.position);
		Assert.Equal(270, watcher.@object.rotation.eulerAngles.y, 3);
		frames(9);
		Assert.Equal(80, player.health);
		// The second attack lands at t 2.0, one second after the first.
		frames(9);
		Assert.Equal(80, player.health);
		scene.frame("");
		Assert.Equal(60, player.health);
		// With no cooldown only the playing Attack holds the next one back.
		chaser.aa_speed = 0;
		frames(4);
		Assert.Equal(60, player.health);
		scene.frame("");
		Assert.Equal(40, player.health);
	}

	[Fact]
	public void the_camera_rig_follows_the_position_and_turns_only_with_faceForward () {
		Control player = scene.add_player(Vector3.zero);
		FollowTransform rig = scene.add_camera(player.transform);
		scene.call("Start");
		scene.frame("d");
		Assert.Equal(player.transform.position, rig.transform.position);
		Assert.Equal(0, rig.transform.rotation.eulerAngles.y);
		rig.faceForward = true;
		scene.frame("d");
		Assert.Equal(90, rig.transform.rotation.eulerAngles.y, 3);
	}
}
