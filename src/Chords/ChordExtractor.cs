using System;
using System.Collections.Generic;

namespace Chords
{
	/// <summary>
	/// Reads a chord name such as "Am", "F#m7", "H7", "Asus4" or "C/G": the root as
	/// KeynoteConverter spells notes, then the chord's kind and extensions, then an optional
	/// "/bass". Steps holds the chord's steps in order of their number.
	/// </summary>
	internal class ChordExtractor
	{
		/// <summary>
		/// The name as it is shown: the root and bass in the spelling typed, the kind as typed.
		/// </summary>
		public string Name = "";
		public NoteHandler NoteMain = new NoteHandler();
		/// <summary>
		/// The note after "/", or the root when no bass is given.
		/// </summary>
		public NoteHandler NoteBass = new NoteHandler();
		public List<StepHandler> Steps = new List<StepHandler>();

		/// <summary>
		/// Kind marks in the order they are tried, longer ones first where one begins another.
		/// </summary>
		private static readonly string[] KindMarks = { "maj", "M", "min", "m", "dim", "aug", "+", "sus2", "sus4", "sus", "add9", "b5", "-5", "#5", "13", "11", "9", "7", "6", "5" };

		/// <summary>
		/// A name that can't be read throws an ArgumentException whose message says what is wrong;
		/// the fields then keep the chord read before.
		/// </summary>
		public void ExtractChord(string ChordName)
		{
			KeynoteConverter keynotes = new KeynoteConverter();
			string name = ChordName.Trim();
			string bass = null;

			if (name == "")
				throw new ArgumentException("Введите название аккорда.");

			int slash = name.IndexOf('/');
			if (slash >= 0)
			{
				bass = name.Substring(slash + 1).Trim();
				name = name.Substring(0, slash).Trim();
			}

			string root = ReadKeynote(keynotes, name);
			string kind = name.Substring(root.Length);
			SortedDictionary<int, StepHandler> steps = ReadKind(kind);

			NoteHandler noteMain = keynotes[root];
			NoteHandler noteBass = noteMain;
			string bassName = "";
			if (bass != null)
			{
				if (keynotes[bass] == null)
					throw new ArgumentException(String.Format("Неизвестная нота баса «{0}».", bass));
				noteBass = keynotes[bass];
				keynotes.SetPreferredKeynote(bass);
				bassName = "/" + keynotes[(int)noteBass];
			}
			keynotes.SetPreferredKeynote(root);

			NoteMain = noteMain;
			NoteBass = noteBass;
			Steps = new List<StepHandler>(steps.Values);
			Name = keynotes[(int)noteMain] + kind + bassName;
		}

		/// <summary>
		/// The longest spelling at the start of the name that KeynoteConverter knows, so "Bb" is
		/// read before "B".
		/// </summary>
		private static string ReadKeynote(KeynoteConverter keynotes, string name)
		{
			for (int length = Math.Min(2, name.Length); length > 0; length--)
			{
				if (keynotes[name.Substring(0, length)] != null)
					return name.Substring(0, length);
			}
			throw new ArgumentException(String.Format("Не удалось прочитать ноту аккорда «{0}».", name));
		}

		/// <summary>
		/// Starts from the major triad, whose fifth may be left out, and lets each mark change it.
		/// Steps that give the chord its kind must sound; added ninths, elevenths and thirteenths
		/// sound exactly once.
		/// </summary>
		private static SortedDictionary<int, StepHandler> ReadKind(string kind)
		{
			SortedDictionary<int, StepHandler> steps = new SortedDictionary<int, StepHandler>();
			steps[1] = new StepHandler(0, 1, StepStatus.InfinitlyPlay);
			steps[3] = new StepHandler(4, 3, StepStatus.InfinitlyPlay);
			steps[5] = new StepHandler(7, 5, StepStatus.UnnecessaryPlay);
			bool diminished = false;
			bool major = false;
			string rest = kind;

			while (rest != "")
			{
				string mark = Array.Find(KindMarks, m => rest.StartsWith(m, StringComparison.Ordinal));
				if (mark == null)
					throw new ArgumentException(String.Format("Неизвестный вид аккорда «{0}».", kind));
				rest = rest.Substring(mark.Length);

				switch (mark)
				{
					case "maj":
					case "M":
						// The seventh that a 7, 9, 11 or 13 adds is the major one.
						major = true;
						break;
					case "min":
					case "m":
						steps[3] = new StepHandler(3, 3, StepStatus.InfinitlyPlay);
						break;
					case "dim":
						diminished = true;
						steps[3] = new StepHandler(3, 3, StepStatus.InfinitlyPlay);
						steps[5] = new StepHandler(6, 5, StepStatus.InfinitlyPlay);
						break;
					case "aug":
					case "+":
					case "#5":
						steps[5] = new StepHandler(8, 5, StepStatus.InfinitlyPlay);
						break;
					case "b5":
					case "-5":
						steps[5] = new StepHandler(6, 5, StepStatus.InfinitlyPlay);
						break;
					case "sus2":
						steps.Remove(3);
						steps[2] = new StepHandler(2, 2, StepStatus.InfinitlyPlay);
						break;
					case "sus4":
					case "sus":
						steps.Remove(3);
						steps[4] = new StepHandler(5, 4, StepStatus.InfinitlyPlay);
						break;
					case "5":
						// A fifth chord: the root and the fifth alone.
						steps.Remove(3);
						steps[5] = new StepHandler(7, 5, StepStatus.InfinitlyPlay);
						break;
					case "6":
						steps[6] = new StepHandler(9, 6, StepStatus.InfinitlyPlay);
						break;
					case "7":
						// The diminished seventh lies a semitone below the minor one.
						steps[7] = new StepHandler(diminished ? 9 : major ? 11 : 10, 7, StepStatus.InfinitlyPlay);
						break;
					case "add9":
						steps[9] = new StepHandler(2, 9, StepStatus.OnlyOneTimePlay);
						break;
					default:
						// 9, 11 and 13 stand on a seventh chord unless a seventh or sixth is given.
						int value = int.Parse(mark);
						steps[value] = new StepHandler(new int[] { 2, 5, 9 }[(value - 9) / 2], value, StepStatus.OnlyOneTimePlay);
						if (!steps.ContainsKey(7) && !steps.ContainsKey(6))
							steps[7] = new StepHandler(major ? 11 : 10, 7, StepStatus.InfinitlyPlay);
						break;
				}
			}
			return steps;
		}
	}
}
