/*
 * Tests the chord code with xUnit. ChordForm's search window is driven through its text boxes.
 * ChordExtractor is checked for how it parses chord names into root, bass, display name and steps
 * with their statuses. Fingerboard is checked for position stepping. ChordLayout's fingering
 * search is checked against a rule on which notes sound and against familiar open shapes, and its
 * greedy printed output against repeated notes. Each test builds its own objects; only the form
 * test resets the shared configuration first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Chords;
using Xunit;
using static SongBook.Tests.Helpers;

namespace SongBook.Tests
{
    public class ChordTests
    {
        /// <summary>
        /// Puts the name in the input box and runs the form's tick handler at once, so the search
        /// happens without waiting for the timer. It returns the log box's non-empty lines, split
        /// on CRLF.
        /// </summary>
        private static string[] Search(ChordForm form, string name)
        {
            Get<TextBox>(form, "tbChordIn").Text = name;
            Call(form, "timer1_Tick", null, EventArgs.Empty);
            return Get<TextBox>(form, "tbLog").Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void ChordWindowListsFingeringsAndShowsWhatItCannotRead()
        {
            ResetConfig();
            using (ChordForm form = new ChordForm())
            {
                string[] lines = Search(form, "Am");
                Assert.Equal("Am", Get<TextBox>(form, "tbChordOut").Text);
                Assert.Contains("0  0  2  2  1  0  ", lines);
                // At least one listed fingering must begin with a muted string, shown as "x".
                Assert.Contains(lines, l => l.StartsWith("x  "));

                // A name that cannot be read, and empty input, each leave exactly one log line.
                Assert.Single(Search(form, "Q"));
                Assert.Single(Search(form, ""));
                Assert.Contains("3  2  0  0  0  1  ", Search(form, "G7"));
                Assert.Equal("G7", Get<TextBox>(form, "tbChordOut").Text);
            }
            GlobalVariable.ScreenOrientationStopCurrentState();
        }

        private static int[] Intervals(ChordExtractor chord)
        {
            return chord.Steps.Select(s => s.Note.Semiton).ToArray();
        }

        /// <summary>
        /// The expected intervals are compared after sorting, so order does not matter. For
        /// example, Cadd9 lists 2 last, yet it matches steps that give 0, 2, 4, 7 in any order.
        /// </summary>
        [Theory]
        [InlineData("C", 0, "C", new[] { 0, 4, 7 })]
        [InlineData("Db", 1, "Db", new[] { 0, 4, 7 })]
        [InlineData("c#m", 1, "C#m", new[] { 0, 3, 7 })]
        [InlineData("H7", 11, "H7", new[] { 0, 4, 7, 10 })]
        [InlineData("B", 11, "B", new[] { 0, 4, 7 })]
        [InlineData("Bbmaj7", 10, "Bbmaj7", new[] { 0, 4, 7, 11 })]
        [InlineData("F#m7", 6, "F#m7", new[] { 0, 3, 7, 10 })]
        [InlineData("Am6", 9, "Am6", new[] { 0, 3, 7, 9 })]
        [InlineData("E9", 4, "E9", new[] { 0, 2, 4, 7, 10 })]
        [InlineData("Dsus2", 2, "Dsus2", new[] { 0, 2, 7 })]
        [InlineData("Asus4", 9, "Asus4", new[] { 0, 5, 7 })]
        [InlineData("Hdim", 11, "Hdim", new[] { 0, 3, 6 })]
        [InlineData("Hdim7", 11, "Hdim7", new[] { 0, 3, 6, 9 })]
        [InlineData("C+", 0, "C+", new[] { 0, 4, 8 })]
        [InlineData("Gaug", 7, "Gaug", new[] { 0, 4, 8 })]
        [InlineData("A5", 9, "A5", new[] { 0, 7 })]
        [InlineData("Cadd9", 0, "Cadd9", new[] { 0, 4, 7, 2 })]
        public void ExtractorReadsRootsAndKinds(string name, int root, string shown, int[] intervals)
        {
            var chord = new ChordExtractor();
            chord.ExtractChord(name);
            Assert.Equal(root, chord.NoteMain.Semiton);
            // With no slash in the name, the bass is the root itself.
            Assert.Equal(root, chord.NoteBass.Semiton);
            Assert.Equal(shown, chord.Name);
            Assert.Equal(intervals.OrderBy(i => i), Intervals(chord).OrderBy(i => i));
        }

        [Fact]
        public void ExtractorReadsTheBassAndStatuses()
        {
            var chord = new ChordExtractor();
            // Surrounding spaces are trimmed and the bass letter is upper-cased: " Am/g " gives
            // root 9, bass 7, and the name "Am/G".
            chord.ExtractChord(" Am/g ");
            Assert.Equal(9, chord.NoteMain.Semiton);
            Assert.Equal(7, chord.NoteBass.Semiton);
            Assert.Equal("Am/G", chord.Name);

            chord.ExtractChord("C7");
            Assert.Equal(new[] { 1, 3, 5, 7 }, chord.Steps.Select(s => s.Value));
            Assert.Equal(StepStatus.UnnecessaryPlay, chord.Steps.Single(s => s.Value == 5).Status);
            Assert.Equal(StepStatus.InfinitlyPlay, chord.Steps.Single(s => s.Value == 7).Status);
            chord.ExtractChord("C5");
            Assert.All(chord.Steps, s => Assert.Equal(StepStatus.InfinitlyPlay, s.Status));
            chord.ExtractChord("C9");
            Assert.Equal(StepStatus.OnlyOneTimePlay, chord.Steps.Single(s => s.Value == 9).Status);
        }

        [Theory]
        [InlineData("Q")]
        [InlineData("")]
        [InlineData("Cxyz")]
        [InlineData("C/Q")]
        public void ExtractorRefusesANameItCannotRead(string name)
        {
            var chord = new ChordExtractor();
            chord.ExtractChord("G");
            // A failed parse must leave the previously read chord in place, so the name is still
            // "G".
            Exception error = Assert.Throws<ArgumentException>(() => chord.ExtractChord(name));
            Assert.NotEmpty(error.Message);
            Assert.Equal("G", chord.Name);
        }

        [Fact]
        public void PositionStepsThroughTheWindowStringAfterString()
        {
            var fingerboard = new Fingerboard();
            FingerboardPosition position = fingerboard.GetPosition(0, 0, 3, 2);
            var visited = new List<string>();
            while (position.Correct)
            {
                visited.Add(position.String + ":" + position.Fret);
                position++;
            }
            // From 0:0 the position jumps to fret 3 and then walks frets 3 and 4 on each of the
            // six strings in turn. It turns incorrect after 5:4.
            Assert.Equal(new[] { "0:0", "0:3", "0:4", "1:3", "1:4", "2:3", "2:4", "3:3", "3:4", "4:3", "4:4", "5:3", "5:4" }, visited);
            Assert.True(fingerboard.GetPosition(2, 12, 0, 5).Correct);
            Assert.Equal(2, fingerboard.GetNote(fingerboard.GetPosition(2, 12, 0, 5)).Semiton);
        }

        /// <summary>
        /// Every fingering sounds only the chord's notes and its bass, and every step that must
        /// sound does; below the bass string only open chord notes sound.
        /// </summary>
        [Theory]
        [InlineData("C")]
        [InlineData("G7")]
        [InlineData("Dm")]
        [InlineData("F#m7")]
        [InlineData("H7")]
        [InlineData("Asus4")]
        [InlineData("C/G")]
        [InlineData("A5")]
        [InlineData("Bb")]
        [InlineData("Cdim")]
        [InlineData("E9")]
        public void EveryFingeringFollowsTheRule(string name)
        {
            var layout = new ChordLayout();
            layout.SearchLayouts(name);
            ChordExtractor chord = layout.Chord;
            Assert.NotEmpty(layout.Layout);

            foreach (List<int> frets in layout.Layout)
            {
                string shown = string.Join(" ", frets);
                // Turns each string's fret into the semitone it sounds, using -1 for a muted
                // string, which has a negative fret.
                int[] notes = frets.Select((fret, s) => fret < 0 ? -1 : layout.Fingerboard[s, fret].Semiton).ToArray();
                // The bass string is the first string from the low side that sounds the bass note
                // while every lower string is open or muted (fret <= 0).
                int bassString = Enumerable.Range(0, notes.Length).First(s => notes[s] == chord.NoteBass.Semiton
                    && Enumerable.Range(0, s).All(below => frets[below] <= 0));
                // The bass may not fall on the last string; at least one string must remain above
                // it.
                Assert.True(bassString < notes.Length - 1, shown);

                int[] chordNotes = chord.Steps.Select(step => (step.Note + chord.NoteMain).Semiton).ToArray();
                // Strings above the bass, and the open strings below it, may sound only notes of
                // the chord.
                Assert.All(notes.Skip(bassString + 1).Where(n => n >= 0), n => Assert.Contains(n, chordNotes));
                Assert.All(notes.Take(bassString).Where(n => n >= 0), n => Assert.Contains(n, chordNotes));
                // Only steps marked UnnecessaryPlay may be left out of a fingering.
                foreach (StepHandler step in chord.Steps.Where(s => s.Status != StepStatus.UnnecessaryPlay))
                    Assert.True(notes.Contains((step.Note + chord.NoteMain).Semiton), shown + " lacks step " + step.Value);
            }
        }

        /// <summary>
        /// A shape gives one fret per string from the low E string; "*" takes any.
        /// </summary>
        [Theory]
        [InlineData("C", "* 3 2 0 1 0")]
        [InlineData("Am", "* 0 2 2 1 0")]
        [InlineData("G7", "3 2 0 0 0 1")]
        public void FamiliarOpenShapesAreFound(string name, string shape)
        {
            var layout = new ChordLayout();
            layout.SearchLayouts(name);
            string[] frets = shape.Split(' ');
            // Compares string by string. For example, a found C fingering [-1, 3, 2, 0, 1, 0]
            // matches "* 3 2 0 1 0", because "*" accepts the -1.
            Assert.Contains(layout.Layout, found => found.Select((fret, s) => frets[s] == "*" || frets[s] == fret.ToString()).All(same => same));
        }

        /// <summary>
        /// The greedy search prints its shapes from the highest string down; each takes a note of
        /// the chord at most once.
        /// </summary>
        [Fact]
        public void GreedySearchShapesReachToStringWithoutRepeatedNotes()
        {
            var layout = new ChordLayout();
            layout.ChE.ExtractChord("G7");
            layout.FindLayouts();
            string[] lines = layout.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("EHGDAE", lines[0]);
            Assert.Contains("x x x 5 2 1 ", lines);
            // These are open-string pitches in the printed order, highest string first, matching
            // the "EHGDAE" header. Adding the fret and taking the result mod 12 gives each note's
            // semitone. For "x x x 5 2 1", that is (14+5)%12=7, (9+2)%12=11 and (4+1)%12=5, so
            // three distinct notes.
            int[] openNotes = { 28, 23, 19, 14, 9, 4 };
            foreach (string line in lines.Skip(1))
            {
                int[] notes = line.Trim().Split(' ').Select((fret, s) => fret == "x" ? -1 : (openNotes[s] + int.Parse(fret)) % 12).Where(n => n >= 0).ToArray();
                // Muted strings are dropped first, so only sounding notes must be distinct.
                Assert.True(notes.Distinct().Count() == notes.Length, line);
            }
        }
    }
}
