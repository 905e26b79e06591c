-- A small karaoke catalogue for trying the Songbook phone app: the Songs table of
-- src/Songbook/Models/Song.cs. Player lists the codes of the players that have the song.
CREATE TABLE IF NOT EXISTS Songs (Id INTEGER PRIMARY KEY, SongID TEXT, Title TEXT, SurroundSound TEXT, Artist TEXT, Player TEXT);
INSERT INTO Songs (SongID, Title, SurroundSound, Artist, Player) VALUES
 ('1001', 'My Way', 'Y', 'Frank Sinatra', '98mini 98i 98pro(n) 98d'),
 ('1002', 'Yesterday', '', 'The Beatles', '98mini 98i 98pro(n)'),
 ('1010', 'Dancing Queen', 'Y', 'ABBA', '98i 98pro(n)'),
 ('1023', 'Bohemian Rhapsody', '', 'Queen', '98i 98d'),
 ('1105', 'Let It Be', 'Y', 'The Beatles', '98pro(n) 98d'),
 ('1207', 'Hotel California', '', 'Eagles', '98mini 98d'),
 ('1301', 'Sweet Caroline', 'Y', 'Neil Diamond', '98mini 98i'),
 ('1412', 'Dancing in the Dark', '', 'Bruce Springsteen', '98pro(n)'),
 ('1520', 'Killing Me Softly', 'Y', 'Roberta Flack', '98i'),
 ('1633', 'Waterloo', '', 'ABBA', '98d');
