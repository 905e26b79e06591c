namespace Chords
{
	/// <summary>
	/// A place on the fingerboard: a fret on a string, inside a window of FretShift frets that
	/// starts at FretStart, which ++ walks through string after string.
	/// </summary>
	internal class FingerboardPosition
	{
		private int m_fret;
		private int m_string;
		private int m_fretStart;
		private int m_fretShift;
		private int m_stringCount;

		/// <summary>
		/// The note at the place comes from the fingerboard, and ChordLayout reads notes through
		/// Fingerboard.GetNote, so it is not kept here.
		/// </summary>
		public FingerboardPosition(int Fret, int String, int FretStart, int FretShift, int StringCount, NoteHandler Note)
		{
			m_fret = Fret;
			m_string = String;
			m_fretStart = FretStart;
			m_fretShift = FretShift;
			m_stringCount = StringCount;
		}

		public int String
		{
			get { return m_string; }
		}

		public int Fret
		{
			get { return m_fret; }
		}

		/// <summary>
		/// Holds for any fret on a real string, inside the window or not.
		/// </summary>
		public bool Correct
		{
			get { return m_string >= 0 && m_string < m_stringCount && m_fret >= 0; }
		}

		/// <summary>
		/// The next fret of the window on the same string, or the window's first fret on the next
		/// string; past the last string the position is no longer Correct. A fret below the window,
		/// such as the open string, steps to the window's first fret.
		/// </summary>
		public static FingerboardPosition operator ++(FingerboardPosition Position)
		{
			int fret = Position.m_fret + 1;
			int stringIndex = Position.m_string;
			if (fret < Position.m_fretStart)
				fret = Position.m_fretStart;
			if (fret >= Position.m_fretStart + Position.m_fretShift)
			{
				fret = Position.m_fretStart;
				stringIndex++;
			}
			return new FingerboardPosition(fret, stringIndex, Position.m_fretStart, Position.m_fretShift, Position.m_stringCount, null);
		}
	}
}
