/*
 * Builds a small song folder in the program's folder and drives the song-open dialog, the file
 * system explorer behind it and the Pesennik converter. The explorer lists folders, song files and
 * ZIP files, moves in and out of folders and reads songs; the dialog shows its entries and hands
 * opened text to the song view. Pesennik scores a text by its tabbed lines and rewrites it with
 * separator marks that the view turns into bold chords, italic remarks and monospaced tablature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FileTypes;
using SongBook.Explorers;
using SongBook.OwnerDrawnControls;
using Xunit;
using static SongBook.Tests.Helpers;

namespace SongBook.Tests
{
    public class SongSearchTests
    {
        /// <summary>
        /// Separator sign that opens and closes each span in Pesennik's output.
        /// </summary>
        private const string S = SeparatingChar.chSIGN;

        /// <summary>
        /// One line of each kind Pesennik knows: a remark starting with "!", a chord line starting
        /// with "&gt;", a text line with an inline chord in angle brackets, a label followed by a
        /// tab, a lone "-" between variants and a tablature line.
        /// </summary>
        private static readonly string Song = string.Join("\r\n",
            "!Слова народные",
            ">\tAm      E",
            "\tВо поле берёза стояла,",
            "\tВо <Dm>поле кудрявая стояла.",
            "Припев:\tЛюли, люли, стояла.",
            "-",
            "\t|---0---2---|",
            "");

        private static readonly string DataFolder = Path.Combine(ProgramFolder, "data");

        /// <summary>
        /// Deletes and rebuilds the folder each time: one subfolder with the song, an empty
        /// subfolder, a plain song at the top and an empty .zip file. Songs are written in code
        /// page 1251, which the explorer must decode.
        /// </summary>
        private static void MakeData()
        {
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
            Directory.CreateDirectory(Path.Combine(DataFolder, "Народные"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "Rock"));
            File.WriteAllBytes(Path.Combine(DataFolder, "Народные", "Берёза.txt"), Encoding.GetEncoding(1251).GetBytes(Song));
            File.WriteAllBytes(Path.Combine(DataFolder, "Простая.txt"), Encoding.GetEncoding(1251).GetBytes("Простая песня\r\nПрипев: ля-ля"));
            File.WriteAllText(Path.Combine(DataFolder, "Сборник.zip"), "");
        }

        private static string[] Entries(OpenDialogForm form)
        {
            // Entry names as listed, with the file extensions dropped.
            return Get<OwnerDrawnListBox>(form, "listBox").Items.Cast<EntryDescription>().Select(e => e.Name).ToArray();
        }

        private static void Open(OpenDialogForm form, string name)
        {
            OwnerDrawnListBox list = Get<OwnerDrawnListBox>(form, "listBox");
            // Invokes the dialog's private OpenEntry with the matching item, as a choice from the
            // list would; Single fails if the name is absent.
            Call(form, "OpenEntry", list.Items.Cast<EntryDescription>().Single(e => e.Name == name));
        }

        /// <summary>
        /// Shows the dialog as MainForm does and takes the steps once it is up; the steps end
        /// by closing it.
        /// </summary>
        private static void ShowDialog(OpenDialogForm form, Action steps)
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Application.Idle -= idle;
                // The handler removes itself before the steps, and the steps must close the
                // dialog, or ShowDialog never returns.
                steps();
            };
            Application.Idle += idle;
            form.ShowDialog();
        }

        [Fact]
        public void DialogListsEntersOpensAndGoesBack()
        {
            ResetConfig("<FontSize>13</FontSize>");
            MakeData();
            using (OpenDialogForm form = new OpenDialogForm())
            {
                SongView view = form.songView;
                ShowDialog(form, () =>
                {
                    // The order of entries is not checked, only that ".." comes first.
                    Assert.Equal(new[] { "..", "Rock", "Простая", "Сборник", "Народные" }.OrderBy(n => n), Entries(form).OrderBy(n => n));
                    Assert.Equal("..", Entries(form)[0]);

                    Open(form, "Народные");
                    Assert.Equal(new[] { "..", "Берёза" }, Entries(form));
                    OwnerDrawnListBox list = Get<OwnerDrawnListBox>(form, "listBox");
                    // A press and release three item heights down falls below the two items, so
                    // nothing is selected and no song opens.
                    var below = new MouseEventArgs(MouseButtons.Left, 1, 10, list.ItemHeight * 3, 0);
                    Call(list, "OnMouseDown", below);
                    Call(list, "OnMouseUp", below);
                    Assert.Equal(-1, list.SelectedIndex);
                    Assert.False(view.Visible);
                    Open(form, "Берёза");
                    Assert.True(view.Visible);
                    // Marks are gone from the shown text: the inline chord's brackets vanish, a
                    // label before a tab moves to its own line, and the "-" line becomes 20
                    // box-drawing characters.
                    Assert.Equal("Слова народные\nAm      E\nВо поле берёза стояла,\nВо Dmполе кудрявая стояла.\nПрипев:\nЛюли, люли, стояла.\n" + new string('\u2500', 20) + "\n|---0---2---|\n", view.ShownText);
                    var pieces = view.Lines.SelectMany(l => l).ToList();
                    // Every piece uses the size 13 from the config; chords are bold, remarks and
                    // labels italic, tablature monospaced.
                    Assert.All(pieces, p => Assert.Equal(13, p.Font.Size));
                    Assert.True(pieces.Single(p => p.Text == "Am").Font.Bold);
                    Assert.True(pieces.Single(p => p.Text == "Dm").Font.Bold);
                    Assert.True(pieces.Single(p => p.Text == "Припев:").Font.Italic);
                    Assert.True(pieces.Single(p => p.Text == "Слова народные").Font.Italic);
                    Assert.Equal(FontFamily.GenericMonospace, pieces.Single(p => p.Text == "|---0---2---|").Font.FontFamily);
                    Assert.False(pieces.Single(p => p.Text == "Во поле берёза стояла,").Font.Bold);

                    Get<MenuItem>(form, "menuItemBack").PerformClick();
                    Assert.False(view.Visible);
                    Assert.Equal(new[] { "..", "Берёза" }, Entries(form));
                    // Back from the song returns to the folder listing; back from the listing
                    // closes the dialog.
                    Get<MenuItem>(form, "menuItemBack").PerformClick();
                });
                ShowDialog(form, () =>
                {
                    // Showing the same dialog again starts in the folder it was left in.
                    Assert.Equal(new[] { "..", "Берёза" }, Entries(form));
                    Open(form, "..");
                    Open(form, "Простая");
                    Assert.Equal("Простая песня\nПрипев: ля-ля", view.ShownText);
                    // This file has no tabbed lines, so its label line gets no italic.
                    Assert.DoesNotContain(view.Lines.SelectMany(l => l), p => p.Font.Italic);
                    Get<MenuItem>(form, "menuItemBack").PerformClick();
                    // ".." at the top closes the dialog.
                    Open(form, "..");
                });
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void DialogShowsTheExplorersErrors()
        {
            ResetConfig();
            MakeData();
            using (OpenDialogForm form = new OpenDialogForm())
            {
                // The file is deleted after the listing was read, so opening it fails and the view
                // shows the explorer's error text.
                File.Delete(Path.Combine(DataFolder, "Простая.txt"));
                Open(form, "Простая");
                Assert.StartsWith("FileEplorer GetFile()", form.songView.ShownText);
            }
            Directory.Delete(DataFolder, true);
            using (OpenDialogForm form = new OpenDialogForm())
                Assert.StartsWith("FileExplorer GetEntries()", Entries(form)[1]);
        }

        [Fact]
        public void ExplorerListsEntersAndGoesUp()
        {
            MakeData();
            // The root is given with a trailing separator; paths reported afterwards are relative
            // to it.
            var explorer = new FileSystemExplorer(DataFolder + Path.DirectorySeparatorChar);
            Dictionary<string, EntryType> entries = explorer.GetEntries().ToDictionary(e => e.Name, e => e.type);
            Assert.Equal(EntryType.etFolder, entries["Народные"]);
            Assert.Equal(EntryType.etFile, entries["Простая"]);
            Assert.Equal(EntryType.etZIPFile, entries["Сборник"]);

            // ".." at the root reports an exit rather than moving, and an unknown name leaves the
            // path unchanged.
            Assert.Equal(OperationResult.orEntryExit, explorer.ChangeEntryPath(".."));
            Assert.Equal(OperationResult.orEntryNotFound, explorer.ChangeEntryPath("Нет такой"));
            Assert.Equal("", explorer.GetEntryPath());
            Assert.Equal(OperationResult.orOk, explorer.ChangeEntryPath("Народные"));
            // An entered folder's path ends with the separator.
            Assert.Equal("Народные" + Path.DirectorySeparatorChar, explorer.GetEntryPath());

            string text = "";
            // ReadFile hands the decoded text back through ref; on failure the same ref holds the
            // error text.
            Assert.Equal(OperationResult.orOk, explorer.ReadFile("Берёза", ref text));
            Assert.Equal(Song, text);
            Assert.Equal(OperationResult.orEntryReadError, explorer.ReadFile("Нет такой", ref text));
            Assert.StartsWith("FileEplorer GetFile()", text);

            Assert.Equal(OperationResult.orOk, explorer.ChangeEntryPath(".."));
            Assert.Equal("", explorer.GetEntryPath());
        }

        private static string Convert(string text)
        {
            var pesennik = new Pesennik();
            pesennik.AnalyzeSimilarity(text);
            return pesennik.ModifiedText;
        }

        private static string Span(string kind, string text)
        {
            // A span is the sign, the kind mark, the text, the sign again and the end mark.
            return S + kind + text + S + SeparatingChar.chSPAN_END;
        }

        [Fact]
        public void PesennikScoresTabbedLines()
        {
            // Three of the four lines start with a tab: 3 / 4 = 0.75; with no tabbed line the
            // score is 0.
            Assert.Equal(0.75, new Pesennik().AnalyzeSimilarity("\ta\n\tb\nc\n\td"));
            Assert.Equal(0.0, new Pesennik().AnalyzeSimilarity("a\nb"));
        }

        [Theory]
        [InlineData(">\tAm  C/G", "{C:Am}  {C:C/G}")]
        [InlineData("\tВо <Dm>поле", "Во {C:Dm}поле")]
        [InlineData("Припев:\tЛюли", "{K:Припев:}\r\nЛюли")]
        [InlineData(">\tAm\n!тихо\nПрипев:\tЛюли", "{C:Am}\r\n{K:тихо}\r\n{K:Припев:}\r\nЛюли")]
        [InlineData("(2 раза)\tЛюли", "{K:(2 раза)}\r\nЛюли")]
        [InlineData("!Слова народные", "{K:Слова народные}")]
        [InlineData("\tБой [6-5-4] вниз", "Бой {T:6-5-4} вниз")]
        [InlineData("\t|--0--|", "{T:|--0--|}")]
        [InlineData("\t1)--3--", "{T:1)--3--}")]
        [InlineData("\tраз\n-\n\tдва", "раз\r\n{V}\r\nдва")]
        public void PesennikMarksEachKindOfLine(string line, string expected)
        {
            // Expected output is written in shorthand, {C:…} chord, {K:…} remark, {T:…} tablature
            // and {V} variant mark, with lines joined by \r\n. The lazy match lets several spans
            // share a line, so span text can't hold "}".
            string marked = expected.Replace("{V}", S + SeparatingChar.chVARIANT);
            foreach (string kind in new[] { "C", "K", "T" })
            {
                string mark = kind == "C" ? SeparatingChar.chSPAN_CHORD : kind == "K" ? SeparatingChar.chSPAN_COMMENT : SeparatingChar.chSPAN_TAB;
                marked = System.Text.RegularExpressions.Regex.Replace(marked, "\\{" + kind + ":(.*?)\\}", m => Span(mark, m.Groups[1].Value));
            }
            Assert.Equal(marked, Convert(line));
        }
    }
}
