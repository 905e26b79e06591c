/*
 * Keeps one note handler per string. The constructor sizes the list from the six-entry default
 * table, then replaces each slot with a handler built from that table's value.
 */
using System.Collections.Generic;

namespace Chords
{
	class GuitarTuning
	{
		public static int[] Tuning6Strings = new int[] { 4, 9, 14, 19, 23, 28 };
		int stringCount = 6;
		public int StringCount
		{
			get
			{
				return stringCount;
			}
			set
			{
				// Clamped to 3..12, so 2 becomes 3. Every set discards all existing handlers and
				// refills the list with default ones.
				stringCount = value;
				if (stringCount < 3)
					stringCount = 3;
				if (stringCount > 12)
					stringCount = 12;

				Notes.Clear();
				for (int i = 0; i < stringCount; ++i)
					Notes.Add(new NoteHandler());
			}
		}
		public KeynoteConverter Keynote = new KeynoteConverter();
		public List<NoteHandler> Notes = new List<NoteHandler>();

		public GuitarTuning()
		{
			StringCount = Tuning6Strings.Length;
			for(int i=0; i< Tuning6Strings.Length; ++i)
				Notes[i] = new NoteHandler(Tuning6Strings[i]);
		}
	}
}
