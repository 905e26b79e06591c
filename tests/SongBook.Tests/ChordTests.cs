using System.Collections.Generic;
using System.Linq;
using Chords;
using Xunit;

namespace SongBook.Tests
{
    public class ChordTests
    {
        [Fact]
        public void SearchLayoutsFindsTheOpenAminorShape()
        {
            var layout = new ChordLayout();
            layout.SearchLayouts("Am");
            Assert.Equal("Am", layout.Chord.Name);
            Assert.Contains(layout.Layout, l => l.Skip(1).SequenceEqual(new[] { 0, 2, 2, 1, 0 }));
        }
    }
}
