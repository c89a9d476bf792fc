-- The NPCs' opinions of each other; src/dbAccess.cs says what each table holds.
CREATE TABLE characters (character_ID INTEGER PRIMARY KEY, tolerance_level REAL, leeway REAL, allies TEXT, enemies TEXT);
CREATE TABLE opinions (opinion_ID INTEGER PRIMARY KEY, character_ID INTEGER, topic TEXT, likes TEXT, dislikes TEXT, ramp REAL, tolerance REAL, enjoyment REAL);
CREATE TABLE relationships (relationship_ID INTEGER PRIMARY KEY, character_ID INTEGER, aquaintance_ID INTEGER, opinion_ID INTEGER, ticks INTEGER, latest_impact TEXT, aggravation REAL);

INSERT INTO characters VALUES
	(1, 0, 0.5, '', ''), (2, 0, 0.5, '', ''), (3, 0, 0.5, '', ''), (4, 0, 0.5, '', ''), (5, 0, 0.5, '', ''),
	(6, 0, 0.5, '', ''), (7, 0, 0.5, '', ''), (8, 0, 0.5, '', ''), (9, 0, 0.5, '', ''), (10, 0, 0.5, '', '');

INSERT INTO opinions (character_ID, topic, likes, dislikes, ramp, tolerance, enjoyment) VALUES
	(1, 'food', 'fish', 'meat', 0.5, 3, 1),
	(1, 'music', 'songs', 'drums', 0.5, 3, 1),
	(2, 'food', 'fish', 'meat', 0.5, 3, 1),
	(3, 'food', 'meat', 'fish', 0.5, 3, 1),
	(3, 'weather', 'sun', 'rain', 0.5, 3, 1),
	(4, 'music', 'drums', 'songs', 0.5, 3, 1),
	(5, 'weather', 'sun', 'rain', 0.5, 3, 1),
	(5, 'food', 'fish', 'meat', 0.5, 3, 1),
	(6, 'music', 'songs', 'drums', 0.5, 3, 1),
	(7, 'weather', 'rain', 'sun', 0.5, 3, 1),
	(8, 'food', 'meat', 'fish', 0.5, 3, 1),
	(8, 'music', 'songs', 'drums', 0.5, 3, 1),
	(9, 'weather', 'sun', 'rain', 0.5, 3, 1),
	(10, 'music', 'drums', 'songs', 0.5, 3, 1),
	(10, 'food', 'fish', 'meat', 0.5, 3, 1);

-- One row for each opinion of a character toward every other character.
INSERT INTO relationships (character_ID, aquaintance_ID, opinion_ID, ticks, aggravation)
	SELECT opinions.character_ID, characters.character_ID, opinion_ID, 0, 0
	FROM opinions JOIN characters ON characters.character_ID != opinions.character_ID;
