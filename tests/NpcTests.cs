using System;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class NpcTests {
	Scene scene = new Scene();

	// Each test starts on a new InteractionDB.sqdb, made from InteractionDB.sql, and the ten NPCs.
	public NpcTests () {
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		File.Delete("InteractionDB.sqdb");
		scene.make_database();
		scene.add_npcs();
		scene.call("Start");
	}

	// Runs sql with the values as @p0, @p1, ...; gives the first column of the first row.
	static object query (string sql, params object[] values) {
		using (SqliteConnection connection = new SqliteConnection("Data Source=InteractionDB.sqdb;Pooling=False")) {
			connection.Open();
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < values.Length; i++) {
				command.Parameters.AddWithValue("@p" + i, values[i]);
			}
			return command.ExecuteScalar();
		}
	}

	static void set_food (string likes, string dislikes, int except) {
		query("UPDATE opinions SET likes = @p0, dislikes = @p1 WHERE topic = 'food' AND character_ID != @p2", likes, dislikes, except);
	}

	static long changed_rows (int character_ID) {
		return (long)query("SELECT count(*) FROM relationships WHERE character_ID = @p0 AND ticks != 0", character_ID);
	}

	// Runs frames until one of the character's rows changes; the acquaintance is drawn at random.
	void frames_until_a_row_of (int character_ID) {
		for (int i = 0; i < 200 && changed_rows(character_ID) == 0; i++) {
			scene.frame("");
		}
		Assert.Equal(1, changed_rows(character_ID));
	}

	static string[] list (string column, int character_ID) {
		return ((string)query("SELECT " + column + " FROM characters WHERE character_ID = @p0", character_ID)).Split(',');
	}

	static void set_aggravation (int character_ID, int aquaintance_ID, double aggravation) {
		query("UPDATE relationships SET aggravation = @p0 WHERE character_ID = @p1 AND aquaintance_ID = @p2", aggravation, character_ID, aquaintance_ID);
	}

	[Fact]
	public void an_agreement_on_the_topic_improves_one_relationship_row () {
		// Character 2 has one opinion, on food; every other food opinion now agrees with it.
		set_food("fish", "meat", 2);
		frames_until_a_row_of(2);
		Assert.Equal(-1L, query("SELECT ticks FROM relationships WHERE character_ID = 2 AND ticks != 0"));
		Assert.Equal("positive", query("SELECT latest_impact FROM relationships WHERE character_ID = 2 AND ticks != 0"));
		// An acquaintance with no rows toward character 2 changes nothing, and the frames go on.
		query("DELETE FROM relationships WHERE character_ID = 2");
		for (int i = 0; i < 20; i++) {
			scene.frame("");
		}
	}

	[Fact]
	public void crossed_opinions_worsen_the_row_and_unmatched_ones_change_nothing () {
		set_food("bread", "cheese", 2);
		for (int i = 0; i < 30; i++) {
			scene.frame("");
		}
		Assert.Equal(0, changed_rows(2));
		set_food("meat", "fish", 2);
		frames_until_a_row_of(2);
		Assert.Equal("negative", query("SELECT latest_impact FROM relationships WHERE character_ID = 2 AND ticks != 0"));
	}

	[Fact]
	public void Relationship_Update_ramps_aggravation_and_refuses_other_impacts () {
		long row = (long)query("SELECT relationship_ID FROM relationships WHERE character_ID = 2 AND aquaintance_ID = 1");
		query("UPDATE relationships SET ticks = @p0 WHERE relationship_ID = @p1", 2, row);
		scene.npcs[1].Relationship_Update((int)row, "negative");
		Assert.Equal(3L, query("SELECT ticks FROM relationships WHERE relationship_ID = @p0", row));
		Assert.Equal(4.5, query("SELECT aggravation FROM relationships WHERE relationship_ID = @p0", row));
		Assert.False(scene.npcs[1].Relationship_Update((int)row, "neutral"));
		Assert.Equal(3L, query("SELECT ticks FROM relationships WHERE relationship_ID = @p0", row));
		Assert.Equal(4.5, query("SELECT aggravation FROM relationships WHERE relationship_ID = @p0", row));
	}

	[Fact]
	public void Calculate_Favour_sorts_the_acquaintance_by_average_aggravation () {
		Character_Behaviour npc = scene.npcs[1];
		// Past the opinion's tolerance 3: 3 / 3 = 1, at or above 0 + 0.5.
		set_aggravation(2, 1, 3);
		npc.Calculate_Favour(2, 1);
		Assert.Contains("1", list("enemies", 2));
		// At or below enjoyment 1: -0.5 / 1, at or below 0 - 0.5.
		set_aggravation(2, 1, -0.5);
		npc.Calculate_Favour(2, 1);
		Assert.Contains("1", list("allies", 2));
		Assert.DoesNotContain("1", list("enemies", 2));
		// Between enjoyment and tolerance a row adds nothing.
		set_aggravation(2, 1, 2);
		npc.Calculate_Favour(2, 1);
		Assert.DoesNotContain("1", list("allies", 2));
		// Character 1 has two opinions: -0.5 and nothing average to -0.25, in the neutral band.
		query("UPDATE relationships SET aggravation = @p0 WHERE relationship_ID = (SELECT min(relationship_ID) FROM relationships WHERE character_ID = 1 AND aquaintance_ID = 2)", -0.5);
		npc.Calculate_Favour(1, 2);
		Assert.DoesNotContain("2", list("allies", 1));
	}

	[Fact]
	public void an_Update_moves_the_NPC_toward_its_ally_and_its_enemy () {
		set_aggravation(2, 1, -0.5);
		set_aggravation(2, 3, 3);
		scene.npcs[1].Calculate_Favour(2, 1);
		scene.npcs[1].Calculate_Favour(2, 3);
		// The NPCs stand 4 apart in a row, so the pulls toward 1 and 3 cancel out; with 3 alone
		// the NPC moves one unit a second toward it.
		Vector3 start = scene.npcs[1].transform.position;
		scene.npcs[1].Update();
		Assert.Equal(start, scene.npcs[1].transform.position);
		set_aggravation(2, 1, 2);
		scene.npcs[1].Calculate_Favour(2, 1);
		scene.npcs[1].Update();
		Assert.Equal(start.x + 0.1f, scene.npcs[1].transform.position.x, 4);
		// A turned NPC still moves toward its enemy, and stands once the enemy is gone.
		scene.npcs[1].transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		scene.npcs[1].Update();
		Assert.Equal(start.x + 0.2f, scene.npcs[1].transform.position.x, 4);
		UnityEngine.Object.Destroy(scene.npcs[2].gameObject);
		scene.npcs[1].Update();
		Assert.Equal(start.x + 0.2f, scene.npcs[1].transform.position.x, 4);
	}

	[Fact]
	public void dbAccess_runs_statements_and_reads_back_on_the_database_that_InteractionDB_sql_makes () {
		dbAccess db = new dbAccess();
		db.OpenDB("InteractionDB.sqdb");
		Assert.Null(db.BasicQuery("UPDATE characters SET leeway = leeway * 2", false));
		IDataReader reader = db.BasicQuery("SELECT count(*), sum(leeway), (SELECT count(*) FROM relationships) FROM characters", true);
		Assert.True(reader.Read());
		Assert.Equal(10L, reader.GetValue(0));
		Assert.Equal(10.0, reader.GetValue(1));
		Assert.Equal(135L, reader.GetValue(2));
		db.CloseDB();
	}
}
