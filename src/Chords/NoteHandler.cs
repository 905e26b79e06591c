namespace Chords
{
	/// <summary>
	/// A pitch counted in semitones from C (C = 0), so 4 is E and 16 the E an octave above it.
	/// </summary>
	internal class NoteHandler
	{
		private int m_note;

		public NoteHandler()
		{
		}

		public NoteHandler(int Note)
		{
			m_note = Note;
		}

		public NoteHandler(NoteHandler Note)
		{
			m_note = Note.m_note;
		}

		/// <summary>
		/// The note inside one octave, 0..11, e.g. 16 gives 4.
		/// </summary>
		public int Semiton
		{
			get { return GetSemitone(m_note); }
		}

		/// <summary>
		/// Brings any pitch, negative ones too, into 0..11.
		/// </summary>
		public static int GetSemitone(int Note)
		{
			return (Note % 12 + 12) % 12;
		}

		/// <summary>
		/// True for the same note in any octave.
		/// </summary>
		public bool EqualsNote(NoteHandler Note)
		{
			return Note != null && Semiton == Note.Semiton;
		}

		public static NoteHandler operator +(NoteHandler Note1, NoteHandler Note2)
		{
			return new NoteHandler(Note1.m_note + Note2.m_note);
		}

		public static NoteHandler operator +(NoteHandler Note, int Semitones)
		{
			return new NoteHandler(Note.m_note + Semitones);
		}

		public static explicit operator int(NoteHandler Note)
		{
			return Note.m_note;
		}
	}
}
