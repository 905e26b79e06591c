/*
 * Turns a string and fret into a note by adding the fret number to that string's base value in
 * StringNoteShift. Both GetPosition and GetNote get their note from the two-argument indexer.
 * Out-of-range string indexes return null instead of throwing.
 */
using System;
namespace Chords
{
	internal class Fingerboard
	{
		private int[] StringNoteShift = new int[]{4, 9, 14, 19, 23, 28};

		public Fingerboard()
		{
		}

		public Fingerboard(int[] StringNoteShift)
		{
			// An empty array is ignored, so the six default values stay in use.
			if (StringNoteShift.Length > 0)
			{
				this.StringNoteShift = StringNoteShift;
			}
		}

		public int StringCount
		{
			get
			{
				return StringNoteShift.Length;
			}
		}

		public FingerboardPosition GetPosition(int String, int Fret, int FretStart, int FretShift)
		{
			if (String < 0 || String >= StringCount)
			{
				return null;
			}
			return new FingerboardPosition(Fret, String, FretStart, FretShift, StringCount, this[String, Fret]);
		}

		public NoteHandler GetNote(FingerboardPosition pos)
		{
			if (pos == null)
			{
				return null;
			}
			if (!pos.Correct)
			{
				return null;
			}
			return new NoteHandler(this[pos.String, pos.Fret]);
		}

		public NoteHandler this[int StringIndex]
		{
			get
			{
				if (StringIndex < 0 || StringIndex >= StringCount)
				{
					return null;
				}
				return new NoteHandler(StringNoteShift[StringIndex]);
			}
		}

		public NoteHandler this[int StringIndex, int FretIndex]
		{
			get
			{
				if (StringIndex < 0 || StringIndex >= StringCount)
				{
					return null;
				}
				// Only the string index is checked, not the fret: string 2 with fret 3 gives 14 +
				// 3 = 17.
				return new NoteHandler(StringNoteShift[StringIndex] + FretIndex);
			}
		}
	}
}
