using System.Data;
using Microsoft.Data.Sqlite;

/// <summary>
/// Runs the NPCs' queries on an SQLite file. Its tables (InteractionDB.sql makes them):
/// characters: per NPC, tolerance_level and leeway, the bounds of the neutral band of favour, and
/// allies and enemies, the comma lists of character IDs that Calculate_Favour writes.
/// opinions: a character's likes and dislikes on a topic; ramp scales how fast aggravation grows,
/// and past tolerance or below enjoyment a relationship counts toward enemy or ally.
/// relationships: per opinion of a character, one row toward each aquaintance: ticks
/// (disagreements less agreements), latest_impact and aggravation.
/// </summary>
public class dbAccess {
	private SqliteConnection connection;

	public virtual void OpenDB (string p) {
		// No pooling, so a closed database holds no file open.
		connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = p, Pooling = false }.ToString());
		connection.Open();
	}

	// Runs q as it is; with r the reader is returned, else the statements run and null is.
	public virtual IDataReader BasicQuery (string q, bool r) {
		SqliteCommand command = connection.CreateCommand();
		command.CommandText = q;
		if (r) {
			return command.ExecuteReader();
		}
		command.ExecuteNonQuery();
		return null;
	}

	// Closing the connection also ends the readers and commands made on it.
	public virtual void CloseDB () {
		connection.Close();
	}
}
