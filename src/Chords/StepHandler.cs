namespace Chords
{
	/// <summary>
	/// How often a chord step has to sound in one fingering.
	/// </summary>
	internal enum StepStatus
	{
		/// <summary>At least once.</summary>
		InfinitlyPlay,
		/// <summary>Exactly once.</summary>
		OnlyOneTimePlay,
		/// <summary>May be left out.</summary>
		UnnecessaryPlay
	}

	/// <summary>
	/// One step of a chord: Note is its interval above the root, Value its number (1 the root,
	/// 3 the third, 5 the fifth, 7 the seventh, up to 13).
	/// </summary>
	internal class StepHandler
	{
		public NoteHandler Note;
		public int Value;
		public StepStatus Status;

		public StepHandler(int Interval, int Value, StepStatus Status)
		{
			Note = new NoteHandler(Interval);
			this.Value = Value;
			this.Status = Status;
		}
	}
}
