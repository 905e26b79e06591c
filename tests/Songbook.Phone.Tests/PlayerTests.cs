/*
 * Walks the phone app's player page: the first-start chooser, the song list each player shows,
 * search, sorting and hiding the hint, keeping a player's list when it is chosen again, the
 * default player at restart, and leaving with two backs.
 */
using System.Linq;
using static Songbook.Phone.Tests.TestPhone;

namespace Songbook.Phone.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void FirstStartAsksForAPlayerAndBackIsRefused()
        {
            // Start with no player saved yet: the chooser popup opens first.
            var phone = Start();
            string first = phone.Render();
            string shown = phone.Do("back");
            // Back is refused while no player is chosen; the popup stays, with the first player
            // marked by ">".
            Assert.Contains("toast: Please select a player first!", shown);
            Assert.Contains("== popup ==", Last(shown));
            Assert.Equal(new[] { "> 1. Premiere 98 mini", "  2. Premiere 98i", "  3. Premiere 98 pro(n)", "  4. Premiere 98d" }, Items(Last(shown)));
            Assert.Contains("Select player", first);
        }

        [Fact]
        public void ChoosingAPlayerListsExactlyItsSongs()
        {
            var phone = Start();
            phone.Do("select 2");
            // The first choice goes through DoOnMainThread; the screen shows a loading message,
            // then the list.
            string shown = DoOnMainThread(phone, "tap SELECT");
            Assert.Contains("loading: Loading Premiere 98i", shown);
            Assert.Contains("== Premiere 98i ==", shown);
            // Each item reads number, song ID, title, artist, an optional coloured badge and a
            // star; the list holds only the chosen player's songs.
            Assert.Equal(new[]
            {
                "1. 1001 | My Way | Frank Sinatra | <F5C5 #FF8CDFFF> | <Star Gray>",
                "2. 1002 | Yesterday | The Beatles | <Star Gray>",
                "3. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gray>",
                "4. 1023 | Bohemian Rhapsody | Queen | <Star Gray>",
                "5. 1520 | Killing Me Softly | Roberta Flack | <F5C5 #FF8CDFFF> | <Star Gray>",
            }, Items(shown));
            Assert.Contains("menu: [Change Player] [Playlists] [Contact Us]", shown);

            phone.Do("tap Change Player");
            phone.Do("select 4");
            shown = phone.Do("tap SELECT");
            // The fourth player shares some songs with the second but lists only its own four.
            Assert.Equal(new[] { "1. 1001 | My Way | Frank Sinatra | <Star Gray>", "2. 1023 | Bohemian Rhapsody | Queen | <Star Gray>",
                "3. 1105 | Let It Be | The Beatles | <Star Gray>", "4. 1207 | Hotel California | Eagles | <Star Gray>" }, Items(shown));
        }

        [Fact]
        public void SearchSortAndHide()
        {
            var phone = Start("98i");
            Assert.Equal(new[] { "1. 1010 | Dancing Queen | ABBA | <F5C5 #FF8CDFFF> | <Star Gray>", "2. 1023 | Bohemian Rhapsody | Queen | <Star Gray>" },
                Items(phone.Do("type search = qUEEN")));
            Assert.Equal(5, Items(phone.Do("type search =")).Length);

            // Each Sort tap moves to the next key, title, artist, then song ID, and says so in a
            // toast.
            string shown = phone.Do("tap Sort");
            Assert.Contains("toast: Songs sorted by Title", shown);
            Assert.Equal(new[] { "Bohemian Rhapsody", "Dancing Queen", "Killing Me Softly", "My Way", "Yesterday" }, Items(shown).Select(i => i.Split(" | ")[1]));
            shown = phone.Do("tap Sort");
            Assert.Contains("toast: Songs sorted by Artist", shown);
            Assert.Equal(new[] { "ABBA", "Frank Sinatra", "Queen", "Roberta Flack", "The Beatles" }, Items(shown).Select(i => i.Split(" | ")[2]));
            shown = phone.Do("tap Sort");
            Assert.Contains("toast: Songs sorted by SongID", shown);
            // Substring(3) drops the "N. " prefix, so "1. 1001 | …" gives "1001"; this holds for
            // single-digit item numbers only.
            Assert.Equal(new[] { "1001", "1002", "1010", "1023", "1520" }, Items(shown).Select(i => i.Split(" | ")[0].Substring(3)));

            Assert.Contains("Swipe left to add to playlist.", shown);
            // Hide removes the swipe hint.
            Assert.DoesNotContain("Swipe left to add to playlist.", phone.Do("tap Hide"));
        }

        [Fact]
        public void TheSamePlayerAgainKeepsItsSongs()
        {
            var phone = Start("98i");
            string sorted = phone.Do("tap Sort");
            phone.Do("tap Change Player");
            phone.Do("select 2");
            string shown = phone.Do("tap SELECT");
            // Choosing the player already loaded skips loading and keeps the order sorted before.
            Assert.DoesNotContain("loading:", shown);
            Assert.Equal(Items(sorted), Items(shown));

            // A search stays in force: the songs it found, in the order sorted by title.
            phone.Do("type search = qUEEN");
            phone.Do("tap Change Player");
            phone.Do("select 2");
            Assert.Equal(new[] { "Bohemian Rhapsody", "Dancing Queen" }, Items(phone.Do("tap SELECT")).Select(i => i.Split(" | ")[1]));
        }

        [Fact]
        public void DefaultPlayerLoadsAtTheNextStart()
        {
            var phone = Start();
            phone.Do("select 3");
            // The toggle marks the chosen player as default; a restart then opens it without the
            // chooser.
            Assert.Contains("(on)", phone.Do("toggle"));
            phone.Do("tap SELECT");

            string shown = Start(restart: true).Render();
            Assert.Contains("== Premiere 98 pro(n) ==", shown);
            Assert.DoesNotContain("popup", shown);
            Assert.Equal(4, Items(shown).Length);
        }

        [Fact]
        public void BackTwiceLeavesThePlayerPage()
        {
            var phone = Start("98i");
            // The first back only warns; the second ends the app.
            Assert.Contains("toast: Press back again to exit!", phone.Do("back"));
            Assert.True(phone.Running);
            phone.Do("back");
            Assert.False(phone.Running);
        }
    }
}
