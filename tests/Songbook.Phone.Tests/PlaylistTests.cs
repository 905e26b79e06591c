/*
 * Drives a simulated phone with text commands (swipe, tap, type, select, back) and checks the
 * rendered screen text. The tests cover creating playlists from a song's "Add to playlist" popup,
 * adding songs, searching, sorting and removing songs on a playlist page, and switching, renaming
 * and deleting playlists. Each test starts its own phone for player "98i". The last test also
 * restarts the phone to check that playlists and their songs are kept.
 */
using System.Linq;
using static Songbook.Phone.Tests.TestPhone;

namespace Songbook.Phone.Tests
{
    public class PlaylistTests
    {
        /// <summary>
        /// Creates a playlist from the "Add to playlist" popup of song 1 and, if asked, adds the
        /// song to it (the list's last item); otherwise closes the popup.
        /// </summary>
        private static void Create(PhoneHost.Phone phone, string name, bool addSong = false)
        {
            phone.Do("swipe 1");
            phone.Do("tap CREATE NEW");
            phone.Do("type playlist = " + name);
            string shown = phone.Do("tap SAVE");
            // The new playlist is the last item in the popup's list, so the item count is its
            // position. For example, once Favorites and Rock exist, saving Pop shows three items
            // and "select 3" adds song 1 to Pop.
            phone.Do(addSong ? "select " + Items(shown).Length : "back");
        }

        [Fact]
        public void AddToPlaylistCreatesChecksAndAdds()
        {
            var phone = Start("98i");
            Assert.Contains("Add to playlist", phone.Do("swipe 2"));
            Assert.Contains("Create Playlist", phone.Do("tap CREATE NEW"));
            // Saving with an empty name keeps the dialog open and puts the "required" error on the
            // name field.
            Assert.Contains("{Playlist Name: (Playlist Name)} ! Name is required", phone.Do("tap SAVE"));
            // Only the field line, which starts with "{", is checked. Typing a valid name must
            // clear that field's error, whatever else the screen shows.
            Assert.DoesNotContain("! ", phone.Do("type playlist = Favorites").Split('\n').Where(l => l.StartsWith("{")).Single());
            string shown = phone.Do("tap SAVE");
            // After saving, the popup goes back to the list of playlists, and Favorites carries
            // the gold star.
            Assert.Equal(new[] { "1. Favorites | Songs in playlist: 0 | <Star Gold>" }, Items(shown));

            phone.Do("tap CREATE NEW");
            phone.Do("type playlist = Rock");
            // Clearing the name shows the error at once, before SAVE is tapped.
            Assert.Contains("{Playlist Name: (Playlist Name)} !", phone.Do("type playlist ="));
            phone.Do("type playlist = fAVORITES");
            // The duplicate check ignores case, so "fAVORITES" clashes with the existing
            // "Favorites".
            Assert.Contains("{Playlist Name: fAVORITES} ! Playlist already exists", phone.Do("tap SAVE"));
            phone.Do("type playlist = Rock");
            Assert.Equal(new[] { "1. Favorites | Songs in playlist: 0 | <Star Gold>", "2. Rock | Songs in playlist: 0" }, Items(DoOnMainThread(phone, "tap SAVE")));

            // Picking Favorites closes the popup, and song 2 in the player's list now shows the
            // gold star.
            shown = DoOnMainThread(phone, "select 1");
            Assert.DoesNotContain("popup", shown);
            Assert.Equal("2. 1002 | Yesterday | The Beatles | <Star Gold>", Items(shown)[1]);
            phone.Do("swipe 2");
            // Adding the same song again only shows a toast and leaves the count at 1. The popup
            // stays open, so the next select can pick Rock.
            shown = phone.Do("select 1");
            Assert.Contains("toast: Song already in this playlist", shown);
            Assert.Equal("1. Favorites | Songs in playlist: 1 | <Star Gold>", Items(shown)[0]);
            Assert.DoesNotContain("popup", phone.Do("select 2"));
            Assert.Equal("2. Rock | Songs in playlist: 1", Items(phone.Do("tap Playlists"))[1]);
        }

        [Fact]
        public void PlaylistPageSearchesSortsAndRemoves()
        {
            var phone = Start("98i");
            Create(phone, "Favorites");
            // Songs 1 and 3 of the player's list go into Favorites, which Create left empty.
            phone.Do("swipe 1");
            phone.Do("select 1");
            phone.Do("swipe 3");
            phone.Do("select 1");
            Assert.Equal("1. Favorites | Songs in playlist: 2 | <Star Gold>", Items(phone.Do("tap Playlists"))[0]);

            string shown = phone.Do("select 1");
            Assert.Contains("== Favorites ==", shown);
            // The Favorites page offers only Change Playlist; other playlists also get Rename and
            // Delete, as the last test shows.
            Assert.Contains("menu: [Change Playlist]", shown);
            Assert.Equal(new[] { "1. 1001 | My Way | Frank Sinatra | <F5C5 #FF8CDFFF> | <Star Gold>", "2. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gold>" }, Items(shown));
            // Search matches the artist and ignores case.
            Assert.Equal(new[] { "1. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gold>" }, Items(phone.Do("type search = abba")));
            phone.Do("type search =");
            // Sorting by title puts Dancing Queen before My Way.
            shown = phone.Do("tap Sort");
            Assert.Contains("toast: Songs sorted by Title", shown);
            Assert.Equal("1. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gold>", Items(shown)[0]);

            // Swiping a song on the playlist page removes it from the playlist.
            Assert.Equal(new[] { "1. 1001 | My Way | Frank Sinatra | <F5C5 #FF8CDFFF> | <Star Gold>" }, Items(phone.Do("swipe 1")));
            shown = phone.Do("back");
            // Back on the player's list, the removed song is still there, but its star has turned
            // gray.
            Assert.Equal("3. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gray>", Items(shown)[2]);
            Assert.Equal("1. 1001 | My Way | Frank Sinatra | <F5C5 #FF8CDFFF> | <Star Gold>", Items(shown)[0]);

            // Another player sees only the songs of the playlist it has.
            phone.Do("tap Change Player");
            // The fourth player has only one of the two Favorites songs, and its rows lack the
            // extra tag that "98i" rows show.
            phone.Do("select 4");
            phone.Do("tap SELECT");
            phone.Do("tap Playlists");
            Assert.Equal(new[] { "1. 1001 | My Way | Frank Sinatra | <Star Gold>" }, Items(phone.Do("select 1")));
        }

        [Fact]
        public void ChangeRenameDeleteAndRestart()
        {
            var phone = Start("98i");
            Create(phone, "Favorites");
            Create(phone, "Rock", true);
            Create(phone, "Pop", true);
            // Song 2 also goes into Rock, which then holds two songs.
            phone.Do("swipe 2");
            phone.Do("select 2");
            phone.Do("tap Playlists");
            string shown = phone.Do("select 2");
            Assert.Contains("== Rock ==", shown);
            Assert.Contains("menu: [Change Playlist] [Rename Playlist] [Delete Playlist]", shown);
            Assert.Equal(2, Items(shown).Length);

            phone.Do("tap Change Playlist");
            // Change Playlist lists all playlists, and picking the third switches the page to Pop.
            shown = phone.Do("select 3");
            Assert.Contains("== Pop ==", shown);
            Assert.Equal(new[] { "1. 1001 | My Way | Frank Sinatra | <F5C5 #FF8CDFFF> | <Star Gray>" }, Items(shown));
            // The search text survives the switch, so Rock then shows only the song whose title
            // contains "day" in any case.
            phone.Do("type search = DAY");
            phone.Do("tap Change Playlist");
            Assert.Equal(new[] { "1. 1002 | Yesterday | The Beatles | <Star Gray>" }, Items(phone.Do("select 2")));

            // The rename dialog opens filled with the current name.
            Assert.Contains("{Playlist Name: Rock}", phone.Do("tap Rename Playlist"));
            phone.Do("type playlist = Classics");
            shown = phone.Do("tap SAVE");
            Assert.Contains("== Classics ==", shown);
            phone.Do("tap Change Playlist");
            Assert.Equal("2. Classics | Songs in playlist: 2", Items(phone.Render())[1]);
            phone.Do("back");

            // A restarted phone reads the saved playlists back: the new name and the song counts
            // are kept, and tapping Playlists shows them in a popup.
            shown = Start(restart: true).Do("tap Playlists");
            Assert.Equal(new[] { "1. Favorites | Songs in playlist: 0 | <Star Gold>", "2. Classics | Songs in playlist: 2", "3. Pop | Songs in playlist: 1" }, Items(shown));
            Assert.Contains("== popup ==", shown);

            // Pop is opened and left first. This checks that deleting Classics later removes only
            // the playlist now open.
            phone = Start(restart: true);
            phone.Do("tap Playlists");
            phone.Do("select 3");
            phone.Do("back");
            phone.Do("tap Playlists");
            phone.Do("select 2");
            Assert.Contains("Are you sure you want to delele this playlist?", phone.Do("tap Delete Playlist"));
            // Cancel closes the confirmation and stays on the playlist page.
            shown = phone.Do("tap Cancel");
            Assert.Contains("== Classics ==", shown);
            Assert.DoesNotContain("popup", shown);
            phone.Do("tap Delete Playlist");
            shown = phone.Do("tap Delete");
            Assert.Contains("toast: Playlist Classics deleted", shown);
            Assert.DoesNotContain("toast: Playlist Pop deleted", shown);
            // After deleting, the app returns to the player's main page.
            Assert.Contains("== Premiere 98i ==", shown);
            Assert.DoesNotContain("popup", shown);
            Assert.Equal(new[] { "1. Favorites | Songs in playlist: 0 | <Star Gold>", "2. Pop | Songs in playlist: 1" }, Items(phone.Do("tap Playlists")));
        }
    }
}
