/*
 * Drives one NPC's social state from a database file. On a timed tick it picks a random other
 * character, compares their opinions on a shared topic and nudges the relationship. Every frame it
 * also moves the NPC toward the characters listed as its allies and enemies. Update picks the pair
 * and the impact, Relationship_Update applies it to the relationship row's ticks and aggravation,
 * and Calculate_Favour decides whether the acquaintance belongs among allies or enemies and writes
 * both lists back. Each method opens its own connection in the shared db field and closes it
 * before the next method opens one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Character_Behaviour : MonoBehaviour {
	/// <summary>
	/// Replaced by a fresh dbAccess at the start of each database step; it only holds whichever
	/// connection is currently open.
	/// </summary>
	public dbAccess db;
	// one of these instances per NPC
	// see dbAccess file for reference on opinion/relationship tables
	public int character_ID;
    /// <summary>
    /// Random partner chosen on the latest tick; it is rewritten each tick, even when it equals
    /// character_ID.
    /// </summary>
    public int aquaintance_ID;
    public float time_start;
    /// <summary>
    /// Seconds after time_start at which the next tick fires; it grows by 0.1 per tick, so ticks
    /// come at most once per frame.
    /// </summary>
    public float time_tick;
    // Everytime a script executes in Unity, the variables initialised in the script are given a default value. 
    // But Start() function only executes once, so variables declared within it are available to use.

	// Use this for initialization
	public void Start () {
		character_ID = Convert.ToInt32(this.gameObject.tag); // Binds each instance to specific NPC
        time_start = Time.time; // Note time when NPC instantiated in game
        time_tick = 0; // A tick signifies a time interval, where certain things need to happen, such as opinions being changed
	}

	// Update is called once per frame
	public bool Update () {
        // First check the amount of time the NPC has been alive
        // Using the time_start and time_tick(s) variable
        // If the next tick has been reached then change the opinion:
        if (Time.time > time_start + time_tick) {
            // Advancing by a fixed step rather than to the current time means a slow frame leaves
            // the tick behind, and it catches up one step per frame.
            time_tick = time_tick + 0.1f;
            // Integer Range excludes its upper bound, so this yields IDs 1 through 10; drawing its
            // own ID skips the opinion step this tick.
            aquaintance_ID = UnityEngine.Random.Range(1, 11);
            if (aquaintance_ID != character_ID) {
                db = new dbAccess(); 
                db.OpenDB("InteractionDB.sqdb");
                IDataReader reader = db.BasicQuery("SELECT relationship_ID FROM relationships WHERE character_ID = " + character_ID + " AND aquaintance_ID = " + aquaintance_ID, true);
                Array relationships = new Array();
                int relationship_ID;
                while (reader.Read()) {
                    relationships.Push(reader.GetValue(0));
                }
                // With no rows the pair shares no opinion, so nothing changes, as below.
                if (relationships.length == 0) {
                    db.CloseDB();
                    return false;
                }
                // Picks one relationship row at random when a pair has several, one per shared
                // opinion.
                relationship_ID = Convert.ToInt32(relationships[UnityEngine.Random.Range(0, relationships.length)]);
                // If this returns several rows the loop keeps the last; with none, all three
                // values stay null.
                IDataReader reader2 = db.BasicQuery("SELECT topic, likes, dislikes FROM opinions WHERE opinion_ID = (SELECT opinion_ID FROM relationships WHERE relationship_ID = " + relationship_ID + ")", true);
                String topic = null;
                String likes = null;
                String dislikes = null;
                while (reader2.Read()) {
                    // Get topic and opinion value from database
                    topic = (String)reader2.GetValue(0);
                    likes = (String)reader2.GetValue(1);
                    dislikes = (String)reader2.GetValue(2);

                }
                // Doubling single quotes keeps a topic containing an apostrophe from ending the
                // SQL string literal below.
                String safe_topic = topic == null ? null : topic.Replace("'", "''");
                IDataReader reader3 = db.BasicQuery("SELECT likes, dislikes FROM opinions WHERE topic = '" + safe_topic + "' AND character_ID = " + aquaintance_ID, true);
                String secondary_likes = null;
                String secondary_dislikes = null;
                while (reader3.Read()) {
                    // Get topic and opinion value from database
                    secondary_likes = (String)reader3.GetValue(0);
                    secondary_dislikes = (String)reader3.GetValue(1);

                }
                db.CloseDB();
                String impact = null;
                // Strings compare by value, and two nulls also count as equal. A matching likes or
                // dislikes value gives positive; a crossed match, where our likes equal their
                // dislikes or the reverse, gives negative.
                if ((likes == secondary_likes) || (dislikes == secondary_dislikes)) { // If both like, rel improves
                    impact = "positive";
                }
                else if ((likes == secondary_dislikes) || (dislikes == secondary_likes)) {
                    impact = "negative";
                }
                else { // otherwise no change
                    // Returning here, like the early return above, also skips the movement step
                    // for this frame.
                    return false;
                }

                Relationship_Update(relationship_ID, impact);
            }
		}
		// Runs every frame, whether or not a tick fired, so the NPC keeps moving while
		// relationships change only on ticks.
		db = new dbAccess(); 
		db.OpenDB("InteractionDB.sqdb");
		IDataReader reader5 = db.BasicQuery("SELECT allies, enemies FROM characters WHERE character_ID = " + character_ID, true);
		Array allies = new Array();
        Array enemies = new Array();
        while (reader5.Read()) {
            // A null column still becomes a one-element array holding an empty string, which the
            // index-1 loops below skip.
            if (reader5.GetValue(0) == null) {
                allies = string.Empty.Split(new char[] { ',' });
            } else {
                allies = reader5.GetValue(0).ToString().Split(new char[] { ',' });
            } 
            if (reader5.GetValue(1) == null) {
                enemies = string.Empty.Split(new char[] { ',' });
            } else {
                enemies = reader5.GetValue(1).ToString().Split(new char[] { ',' });
            }
		}
        db.CloseDB();
        Vector3 directionToTarget = new Vector3();
        if (allies.length > 1) {
            // The loop starts at 1, so the first comma-separated entry is never used as a tag;
            // each other entry is looked up as a GameObject tag, as Start reads IDs from tags.
            for (int i = 1; i < allies.length; i++) {
                GameObject ally = GameObject.FindWithTag((string)allies[i]);
                if (ally == null) {
                    continue;
                }
                // The normalized direction times deltaTime moves one world unit per second per
                // target, so several targets add their pulls together; enemies below use the same
                // step.
                directionToTarget = (ally.transform.position - transform.position).normalized;
                transform.Translate(directionToTarget * Time.deltaTime, Space.World);
            }
        }
        if (enemies.length > 1) {
            for (int i = 1; i < enemies.length; i++) {
                GameObject enemy_char = GameObject.FindWithTag((string)enemies[i]);
                if (enemy_char == null) {
                    continue;
                }
                directionToTarget = (enemy_char.transform.position - transform.position).normalized;
                transform.Translate(directionToTarget * Time.deltaTime, Space.World);
            }
        }
        return false;
    }
	/// <summary>
	/// Turns an impact label into a tick step and an aggravation change for one relationship row,
	/// then recomputes favour for that row's pair.
	/// </summary>
	public bool Relationship_Update(int relationship_ID, String impact) {
		db = new dbAccess(); 
		db.OpenDB("InteractionDB.sqdb");
		float impactvalue;
		// Negative raises ticks and positive lowers them; any other label is logged and nothing is
		// written.
		if (impact == "negative") {
			impactvalue = 1;
		} else if (impact == "positive") {
			impactvalue = -1;
		} else {
			Debug.Log("Not a valid impact");
			return false;
		}

		// The pair is read from the relationship row itself, not from the fields of this instance.
		IDataReader reader = db.BasicQuery("SELECT character_ID, aquaintance_ID FROM relationships WHERE relationship_ID = " + relationship_ID, true);
		int character_ID = 0;
		int aquaintance_ID = 0;
		while (reader.Read()) {
			character_ID = Convert.ToInt32(reader.GetValue(0));
			aquaintance_ID = Convert.ToInt32(reader.GetValue(1));
		}

		// Correlated subquery: it reads the ramp of the opinion linked to the row being updated.
		String impact_ramp = "SELECT ramp FROM opinions WHERE opinion_ID = relationships.opinion_ID";
		// Within the UPDATE, ticks on the right side is the old value, and only abs(...) is
		// multiplied by the ramp. Example: ticks 2, negative step 1, ramp 0.5 gives ticks 3 and
		// aggravation up by 2+1+3*0.5=4.5. A positive step prints as ticks+-1.
		String set_query = "ticks = ticks + " + impactvalue + ", latest_impact = '"
			+ impact + "', aggravation = aggravation + (ticks+" + impactvalue + "+abs(ticks+" + impactvalue + ")*("
			+ impact_ramp + "))";
		db.BasicQuery("UPDATE relationships SET " + set_query + " WHERE relationship_ID = " + relationship_ID, false);
        db.CloseDB();
        // Runs after CloseDB because Calculate_Favour opens its own connection in db.
        Calculate_Favour(character_ID, aquaintance_ID);
        return false;
	}

    /// <summary>
    /// Averages a score over every relationship row of the pair and moves aquaintance_ID between
    /// this character's allies and enemies lists.
    /// </summary>
    public void Calculate_Favour(int character_ID, int aquaintance_ID) {
		db = new dbAccess(); 
		db.OpenDB("InteractionDB.sqdb");

		IDataReader reader = db.BasicQuery("SELECT tolerance_level, leeway, allies, enemies FROM characters WHERE character_ID = " + character_ID, true);
		float tolerance = 0;
		float leeway = 0;
		Array allies = new Array();
		Array enemies = new Array();
		// With several character rows the last wins; with none, tolerance and leeway stay 0 and
		// both lists stay empty.
		while (reader.Read()) {
			tolerance = Convert.ToSingle(reader.GetValue(0));
			leeway = Convert.ToSingle(reader.GetValue(1));
            if (reader.GetValue(2) == null) {
                allies = string.Empty.Split(new char[] { ',' });
            }
            else {
                allies = reader.GetValue(2).ToString().Split(new char[] { ',' });
            }
            if (reader.GetValue(3) == null) {
                enemies = string.Empty.Split(new char[] { ',' });
            }
            else {
                enemies = reader.GetValue(3).ToString().Split(new char[] { ',' });
            }
        }


		// Each row carries its aggravation plus the tolerance and enjoyment of its linked opinion.
		String aggravation_query = "aggravation, (SELECT tolerance FROM opinions WHERE opinion_ID = relationships.opinion_ID), (SELECT enjoyment FROM opinions WHERE opinion_ID = relationships.opinion_ID)";
		IDataReader reader2 = db.BasicQuery("SELECT " + aggravation_query + " FROM relationships WHERE character_ID = " + character_ID + " AND aquaintance_ID = " + aquaintance_ID, true);

		Array arrayList = new Array();
		Array record;
		while (reader2.Read()) {
			record = new Array();
			for (int j = 0; j < reader2.FieldCount; j++) {
				record.Push(reader2.GetValue(j));
			}
			arrayList.Push(record);
		}

		float sum = 0;
		for (int i = 0; i < arrayList.length; i++) {
			float aggravation = System.Convert.ToSingle(((Array)arrayList[i])[0]);
			float tolerance_v = System.Convert.ToSingle(((Array)arrayList[i])[1]);
			float enjoyment = System.Convert.ToSingle(((Array)arrayList[i])[2]);
			// Rows at or above tolerance add aggravation/tolerance, rows at or below enjoyment add
			// aggravation/enjoyment, and rows in between add nothing. Example: aggravation 6 with
			// tolerance 4 adds 1.5; aggravation 2 with tolerance 4 and enjoyment 1 adds 0.
			if (aggravation >= tolerance_v) {
				sum += aggravation/tolerance_v;
			} else if (aggravation <= enjoyment) {
				sum += aggravation/enjoyment;
			}
		}

		// The average is tested against tolerance plus or minus leeway. Example: the two rows
		// above average 0.75; with tolerance 1 and leeway 0.5 that lies inside 0.5 to 1.5, so the
		// last branch runs. With no rows, 0/0 is NaN, both tests fail and the last branch runs.
		if ((sum/arrayList.length) >= (tolerance+leeway)) {
            if (!(((IList)enemies).Contains(aquaintance_ID.ToString()))) {
                enemies.Push(aquaintance_ID.ToString());
            }
            if (((IList)allies).Contains(aquaintance_ID.ToString())){
                allies.Remove(aquaintance_ID.ToString());
            }
        } else if ((sum/arrayList.length) <= (tolerance - leeway)) {
            if (!(((IList)allies).Contains(aquaintance_ID.ToString()))) {
                allies.Push(aquaintance_ID.ToString());
            }
            if (((IList)enemies).Contains(aquaintance_ID.ToString())) {
                enemies.Remove(aquaintance_ID.ToString());
            }
        } else {
            // Inside the band the acquaintance leaves whichever list holds it, enemies checked
            // first.
            if (((IList)enemies).Contains(aquaintance_ID.ToString())) {
                enemies.Remove(aquaintance_ID.ToString());
            } else if (((IList)allies).Contains(aquaintance_ID.ToString())) {
                allies.Remove(aquaintance_ID.ToString());
            }
        }

		// Both lists are written back in full through the Array's string form, replacing the
		// stored columns.
		String field_query = "allies = '" + allies.ToString() + "', enemies = '" + enemies.ToString() + "'";
		db.BasicQuery("UPDATE characters SET " + field_query + " WHERE character_ID = " + character_ID, false);
        db.CloseDB();
    }
}
