/*
 * Converts between semitone numbers and note names, and searches a guitar neck for fingerings of a
 * chord. KeynoteConverter keeps twelve rows of alternative names, and ChordLayout.ToString uses it
 * to label each open string. SearchLayouts parses the chord name into Chord and slides a fret
 * window along Fingerboard. In each window it places the bass, gathers chord tones on the strings
 * above, and stores the combinations that satisfy each step's play rule in Layout. FindLayouts and
 * FindLayouts2 share no state with that search. They read a chord already stored in ChE and the
 * tuning in GT, and add fret lines to the text list that ToString prints.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Chords
{
    /// <summary>
    /// KeyLayout holds 12 rows, one per semitone. Each row lists the names accepted for that
    /// semitone, and its first entry is the name the int indexer returns.
    /// </summary>
    class KeynoteConverter
    {
        public enum KeynoteLayoutVariant { Standart = 0, World = 1 }

        /// <summary>
        /// Row r names semitone r counted from C. Blank cells are dropped on load, and column order
        /// decides which name is shown first. Here B shares row 11 with H, and Bb sits in row 10.
        /// </summary>
        string[,] StandartKeyLayout =
{
				{"C", "H#", "B#"},
				{"C#", "Db", ""},
				{"D", "", ""},
				{"D#", "Eb", ""},
				{"E", "Fb", ""},
				{"F", "E#", ""},
				{"F#", "Gb", ""},
				{"G", "", ""},
				{"G#", "Ab", ""},
				{"A", "", ""},
				{"A#", "Hb", "Bb"},
				{"H", "B", "Cb"}
			};

        /// <summary>
        /// Same shape as StandartKeyLayout, but B sits in row 10 with A#, and B# moves from row 0
        /// to row 11. So this["b"] yields semitone 10 under this table and 11 under the other.
        /// </summary>
        string[,] WorldKeyLayout =
{
				{"C", "H#", ""},
				{"C#", "Db", ""},
				{"D", "", ""},
				{"D#", "Eb", ""},
				{"E", "Fb", ""},
				{"F", "E#", ""},
				{"F#", "Gb", ""},
				{"G", "", ""},
				{"G#", "Ab", ""},
				{"A", "Bb", ""},
				{"B", "A#", "Hb"},
				{"H", "Cb", "B#"}
			};

        /// <summary>
        /// Rows are lists so SetPreferredKeynote can reorder them. After a successful
        /// SetKeynoteLayout no row is empty, which the indexers rely on when they read element 0.
        /// </summary>
        List<List<string>> KeyLayout;

        /// <summary>
        /// Both constructors create the list before loading a table, because SetKeynoteLayout only
        /// clears and refills it.
        /// </summary>
        public KeynoteConverter()
        {
            KeyLayout = new List<List<string>>();
            SetKeynoteLayout(KeynoteLayoutVariant.Standart);
        }
        public KeynoteConverter(KeynoteLayoutVariant KeynoteLayout)
        {
            KeyLayout = new List<List<string>>();
            SetKeynoteLayout(KeynoteLayout);
        }

        /// <summary>
        /// An enum value matching neither branch keeps the current layout.
        /// </summary>
        public void SetKeynoteLayout(KeynoteLayoutVariant keyNotesLayout)
        {
            if (keyNotesLayout == KeynoteLayoutVariant.Standart)
                SetKeynoteLayout(StandartKeyLayout);
            if (keyNotesLayout == KeynoteLayoutVariant.World)
                SetKeynoteLayout(WorldKeyLayout);
        }
        /// <summary>
        /// Every check runs before KeyLayout.Clear, so a rejected array leaves the previous layout
        /// in place. A null cell throws NullReferenceException from Trim. The names that are kept
        /// are stored untrimmed.
        /// </summary>
        public void SetKeynoteLayout(string[,] KeynoteArray)
        {
            if (KeynoteArray.GetLength(0) != 12)
                throw new ArgumentException(String.Format("Длина первой размерности массива должна быть равна {0}.", 12));

            for (int i = 0; i < KeynoteArray.GetLength(0); i++)
            {
                if (KeynoteArray.GetLength(1) <= 0)
                    throw new ArgumentException("Длина второй размерности массива должна быть больше 0.");

                bool hasName = false;
                for (int j = 0; j < KeynoteArray.GetLength(1); j++)
                {
                    if (KeynoteArray[i, j].Trim() != "")
                        hasName = true;
                }
                if (hasName == false)
                    throw new ArgumentException("Неверно задан параметр.");
            }

            KeyLayout.Clear();

            for (int i = 0; i < KeynoteArray.GetLength(0); i++)
            {
                List<string> semitoneList = new List<string>();
                for (int j = 0; j < KeynoteArray.GetLength(1); j++)
                {
                    if (KeynoteArray[i, j].Trim() != "")
                        semitoneList.Add(KeynoteArray[i, j]);
                }
                KeyLayout.Add(semitoneList);
            }
        }
        /// <summary>
        /// Moves the first row entry equal to the given name, ignoring case and surrounding spaces,
        /// to the front of its row so the int indexer returns it. Example: with the standard table,
        /// "bb" turns row 10 into Bb, A#, Hb, and this[10] then yields "Bb". A blank or unknown
        /// name changes nothing.
        /// </summary>
        public void SetPreferredKeynote(string PreferredKeynote)
        {
            PreferredKeynote = PreferredKeynote.Trim();
            if (PreferredKeynote == "")
                return;

            foreach (List<string> Semi in KeyLayout)
            {
                foreach (string key in Semi)
                {
                    if (PreferredKeynote.ToUpper().Equals(key.ToUpper()))
                    {
                        // Returning straight after Remove and Insert keeps both foreach loops from
                        // resuming over a list that was just changed, which would throw
                        // InvalidOperationException.
                        Semi.Remove(key);
                        Semi.Insert(0, key);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The number is reduced with NoteHandler.GetSemitone and used as the row index. The row's
        /// first, preferred name is returned.
        /// </summary>
        public string this[int note]
        {
            get
            {
                note = NoteHandler.GetSemitone(note);
                return KeyLayout[note][0];
            }
        }
        /// <summary>
        /// Rows are scanned from 0, so a name present in two rows resolves to the lower one; in the
        /// standard table "B#" gives 0. An unknown name yields null rather than an exception.
        /// </summary>
        public NoteHandler this[string Keynote]
        {
            get
            {
                Keynote = Keynote.Trim().ToUpper();
                for (int i = 0; i < KeyLayout.Count; i++)
                {
                    List<string> semiList = KeyLayout[i];
                    for (int j = 0; j < semiList.Count; j++)
                    {
                        if (Keynote.Equals(semiList[j].ToUpper()))
                        {
                            return new NoteHandler(i);
                        }
                    }
                }

                return null;
            }
        }
    }

    /// <summary>
    /// Fingerboard, Chord and the fret limits serve SearchLayouts, whose results go to Layout. GT,
    /// ChE, FretMaxCount and fullText serve the two text searches and ToString.
    /// </summary>
    class ChordLayout
    {
        #region Public fields
        private Fingerboard m_fingerboard = new Fingerboard();
        public Fingerboard Fingerboard { get { return m_fingerboard; } }
        private ChordExtractor m_chord = new ChordExtractor();
        public ChordExtractor Chord { get { return m_chord; } }
        private int m_FretCount = 13;
        /// <summary>
        /// The setter clamps the value into MaxFretShift through 40. Setting 3 while MaxFretShift
        /// is 5 stores 5, and 100 stores 40.
        /// </summary>
        public int FretCount
        {
            get { return m_FretCount; }
            set
            {
                m_FretCount = value;
                if (m_FretCount < m_MaxFretShift)
                    m_FretCount = m_MaxFretShift;
                if (m_FretCount > 40)
                    m_FretCount = 40;
            }
        }
        private int m_MaxFretShift = 5;
        /// <summary>
        /// The setter caps the value at 10, then at FretCount, and finally raises it to at least 1,
        /// so that floor wins. Setting 12 with FretCount 13 stores 10.
        /// </summary>
        public int MaxFretShift
        {
            get { return m_MaxFretShift; }
            set
            {
                m_MaxFretShift = value;
                if (m_MaxFretShift > 10)
                    m_MaxFretShift = 10;
                if (m_MaxFretShift > m_FretCount)
                    m_MaxFretShift = m_FretCount;
                if (m_MaxFretShift < 1)
                    m_MaxFretShift = 1;
            }
        }
        /// <summary>
        /// One vector per fingering, indexed by string. Each entry is the fret played on that
        /// string, or -1 for a string that is not played.
        /// </summary>
        private List<List<int>> m_Layout = new List<List<int>>();
        public List<List<int>> Layout { get { return m_Layout; } }
        #endregion

        #region Private methods
        /// <summary>
        /// A note belongs to the chord when some step, added to the root NoteMain, lands on its
        /// semitone. An empty list returns false without reading Note.
        /// </summary>
        private bool NoteExistsInSteps(List<StepHandler> Steps, NoteHandler Note)
        {
            if (Steps.Count == 0)
                return false;

            foreach (StepHandler Step in Steps)
                if ((Step.Note + Chord.NoteMain).Semiton == Note.Semiton)
                    return true;

            return false;
        }
        /// <summary>
        /// Returns the first step whose pitch, root plus step, matches Note by semitone; it returns
        /// null for a null or non-chord note. SearchLayouts uses the step's Value to count how
        /// often each step sounds.
        /// </summary>
        private StepHandler GetStep(NoteHandler Note)
        {
            if (Note == null)
                return null;

            foreach (StepHandler Step in Chord.Steps)
                if ((Step.Note + Chord.NoteMain).Semiton == Note.Semiton)
                    return Step;

            return null;
        }
        /// <summary>
        /// Compares over the stored vector's length, which equals LV's in SearchLayouts because
        /// every vector there holds one value per string. The list reference is kept, not copied.
        /// </summary>
        private void AddLayout(List<int> LV)
        {
            bool isNew = true;
            foreach (List<int> stored in Layout)
            {
                bool isSame = true;
                for (int i = 0; i < stored.Count; i++)
                    if (stored[i] != LV[i])
                    {
                        isSame = false;
                        break;
                    }
                if (isSame)
                {
                    isNew = false;
                    break;
                }
            }
            if (isNew) Layout.Add(LV);
        }
        #endregion
        #region Public methods
        public void SearchLayouts(string ChordName)
        {
            // Each call starts from an empty result. It then parses the name so that NoteMain,
            // NoteBass and Steps are ready for every check below.
            Layout.Clear();

            Chord.ExtractChord(ChordName);
            // With the defaults 13 and 5, GlobalShift runs from 0 to 8, and the last window covers
            // frets 8 through 12.
            for (int GlobalShift = 0; GlobalShift <= FretCount - MaxFretShift; GlobalShift++)
            {
                // After a full enumeration, the bass search resumes from this position via
                // BassPos++ at the end of the loop.
                FingerboardPosition BassPos = Fingerboard.GetPosition(0, 0, GlobalShift, MaxFretShift);
                while (true)
                {
                    #region Поиск позиции для баса
                    bool bassFound = false;
                    // Steps BassPos forward until its note has the bass semitone or the position
                    // stops being Correct.
                    while (true)
                    {
                        if (!BassPos.Correct)
                            break;

                        int positionSemiton = Fingerboard.GetNote(BassPos).Semiton;
                        int bassSemiton = Chord.NoteBass.Semiton;

                        if (positionSemiton == bassSemiton)
                        {
                            bassFound = true;
                            break;
                        }

                        BassPos++;
                    }
                    #endregion

                    // With no match, this window is abandoned. A bass on the last string leaves no
                    // strings above it for the rest of the chord, so that also ends the window.
                    if (bassFound == false || BassPos.Correct == false
                        || BassPos.String >= Fingerboard.StringCount - 1)
                        break;

                    // Candidates[i] lists the candidate positions on string i. Only strings above
                    // the bass are filled.
                    List<FingerboardPosition>[] Candidates = new List<FingerboardPosition>[Fingerboard.StringCount];
                    // UnCount keeps its start value while the required strings have candidates. k
                    // counts the strings visited above the bass.
                    int UnCount = BassPos.String + 1;
                    int k = 0;
                    for (int i = 0; i < Candidates.Length; i++)
                        Candidates[i] = new List<FingerboardPosition>();

                    //Выбираем нитки
                    for (int i = BassPos.String + 1; i < Fingerboard.StringCount; i++)
                    {
                        #region Заполняем открытой позицией
                        // The open string is an extra candidate only in windows past the nut,
                        // where the fret loop below does not already cover fret 0. It applies only
                        // to chords of more than two steps.
                        if (GlobalShift > 0
                            && Chord.Steps.Count > 2
                            && NoteExistsInSteps(Chord.Steps, Fingerboard[i, 0]))
                            Candidates[i].Add(Fingerboard.GetPosition(i, 0, 0, MaxFretShift));
                        #endregion

                        #region Находим на нитке, которую выбрали позиции
                        for (int j = GlobalShift; j < GlobalShift + MaxFretShift; j++)
                            if (NoteExistsInSteps(Chord.Steps, Fingerboard[i, j]))
                                Candidates[i].Add(Fingerboard.GetPosition(i, j, 0, MaxFretShift));
                        #endregion

                        #region Дополнительные перестановки для маленькой цепочки
                        // For two-step chords only the first two strings above the bass are
                        // filled. A string there without a chord tone sets UnCount to -1 and
                        // rejects the window; strings further up keep empty lists and stay
                        // unplayed.
                        k++;
                        if (Chord.Steps.Count == 2)
                        {
                            if (Candidates[i].Count == 0)
                            {
                                UnCount = -1;
                                break;
                            }
                            if (k == 2) break;
                        }
                        #endregion

                        #region Проверка наличия обязательных нот
                        // An empty list on a later string changes UnCount, and the test below then
                        // ends the whole window, not just this bass. An empty list on the first
                        // string above the bass sets UnCount to its start value, so that alone
                        // does not stop the search.
                        if (Candidates[i].Count == 0)
                            UnCount = i;
                        #endregion
                    }
                    if (UnCount != BassPos.String + 1)
                        break;

                    // CurNotes[s] is the step sounding on string s. CountNotes[v] counts the
                    // strings sounding a step with Value v, and both change with every candidate
                    // chosen or dropped.
                    StepHandler[] CurNotes = new StepHandler[Fingerboard.StringCount];
                    for (int j = 0; j < CurNotes.Length; j++)
                        CurNotes[j] = null;

                    int[] CountNotes = new int[14];
                    for (int j = 0; j < 13; j++)
                        CountNotes[j] = 0;

                    //Если выбранные низкие ноты = тоническим нотам, то делаем баритоновый бас =)
                    if (Chord.NoteBass.Semiton == Chord.NoteMain.Semiton && Chord.Steps.Count > 2)
                    {
                        // When the bass is the root and the chord has more than two steps, string
                        // 1 is preset to the bass step. The count for Value 1 starts at one, so
                        // the rule checks treat that value as already played.
                        CurNotes[1] = GetStep(
                            Fingerboard[BassPos.String, BassPos.Fret]);
                        CountNotes[1] = 1;
                    }

                    // CurInd is the string being filled, and CurNumbs[s] picks the entry of
                    // Candidates[s] in use, like digits of an odometer. MoveVal holds the frets,
                    // with -1 for unplayed strings and the bass fret fixed.
                    int CurInd = BassPos.String + 1;
                    int[] CurNumbs = new int[Fingerboard.StringCount];
                    for (int i = 0; i < Fingerboard.StringCount; i++)
                        CurNumbs[i] = 0;
                    int[] MoveVal = new int[Fingerboard.StringCount];
                    for (int i = 0; i < Fingerboard.StringCount; i++)
                        MoveVal[i] = -1;
                    MoveVal[BassPos.String] = BassPos.Fret;

                    //Выбираем нитки, которые удовлетворяют подходу к открытой позиции
                    if (Chord.Steps.Count > 2)
                    {
                        // Strings directly below the bass are played open while their open note is
                        // a chord tone. The first open string outside the chord ends the run, so
                        // only a block right under the bass is added. These notes do not raise
                        // CountNotes.
                        for (int i = BassPos.String - 1; i >= 0; i--)
                        {
                            if (NoteExistsInSteps(Chord.Steps, Fingerboard[i, 0]))
                            {
                                MoveVal[i] = 0;
                                CurNotes[i] = GetStep(Fingerboard[i, 0]);
                            }
                            else
                                break;
                        }
                    }

                    bool Completed = false;
                    while (true)
                    {
                        // CurInd reaching StringCount means every string above the bass has a
                        // choice. The combination is checked, stored if valid, and then the
                        // odometer steps back.
                        if (CurInd == Fingerboard.StringCount)
                        {
                            //Обрабатываем обязательные ноты.
                            bool ruleBroken = false;
                            for (int i = BassPos.String + 1; i < Fingerboard.StringCount; i++)
                            {
                                // An empty list, or an index pushed past the end by the muting
                                // step below, leaves that string at -1.
                                if (Candidates[i].Count > 0 
                                    && CurNumbs[i] < Candidates[i].Count)
                                    MoveVal[i] = Candidates[i][CurNumbs[i]].Fret;
                                else
                                    MoveVal[i] = -1;
                            }
                            // InfinitlyPlay steps must sound at least once and OnlyOneTimePlay
                            // steps exactly once; UnnecessaryPlay steps are free. The first broken
                            // rule rejects the combination.
                            foreach (StepHandler Step in Chord.Steps)
                            {
                                switch (Step.Status)
                                {
                                    case StepStatus.InfinitlyPlay:
                                        if (CountNotes[Step.Value] == 0)
                                            ruleBroken = true;
                                        break;
                                    case StepStatus.OnlyOneTimePlay:
                                        if (CountNotes[Step.Value] != 1)
                                            ruleBroken = true;
                                        break;
                                    case StepStatus.UnnecessaryPlay: //не имеет значения
                                        break;
                                }
                                if (ruleBroken)
                                    break;
                            }
                            if (ruleBroken == false)
                            {
                                //Записываем новую комбинацию
                                for (int j = BassPos.String + 1; j < Fingerboard.StringCount; j++)
                                {
                                    if (Candidates[j].Count > 0 
                                        && CurNumbs[j] < Candidates[j].Count)
                                        MoveVal[j] = Candidates[j][CurNumbs[j]].Fret;
                                    else
                                        MoveVal[j] = -1;
                                }
                                // Each hit gets a fresh list, since AddLayout keeps the reference
                                // it receives.
                                List<int> LV = new List<int>();
                                for (int j = 0; j < Fingerboard.StringCount; j++)
                                    LV.Add(MoveVal[j]);
                                AddLayout(LV);
                            }

                            //Возвращаемся назад
                            bool Replaced = false;
                            // Releases the note on the string being left, moves one string down
                            // and advances that string's index. An exhausted string restarts at 0
                            // and the carry moves further down. Reaching the bass string means
                            // every combination for this bass was tried.
                            while (true)
                            {
                                if (CurInd < Fingerboard.StringCount
                                    && CurNotes[CurInd] != null)
                                {
                                    CountNotes[CurNotes[CurInd].Value]--;
                                    CurNotes[CurInd] = null;
                                }
                                CurInd--;
                                if (CurInd == BassPos.String)
                                {
                                    Completed = true;
                                    break;
                                }
                                CurNumbs[CurInd]++;
                                if (CurNumbs[CurInd] >= Candidates[CurInd].Count)
                                {
                                    // For chords of more than two steps, the first string above
                                    // the bass gets one extra turn with no note. Its count is
                                    // released and its index pushed past the end, so the leaf
                                    // writes -1 for it. On the next return the index no longer
                                    // equals Count, so it resets and this bass completes.
                                    if (CurInd == BassPos.String + 1)
                                    {
                                        //условие выполнения замены в предпоследней нитке
                                        if (CurNumbs[CurInd] == Candidates[CurInd].Count
                                            && Chord.Steps.Count > 2)
                                        {
                                            CountNotes[CurNotes[CurInd].Value]--;
                                            CurNotes[CurInd] = null;
                                            CurNumbs[CurInd]++; //чтобы не было xxxxxx
                                            Replaced = true;
                                            break;
                                        }
                                        else
                                            CurNumbs[CurInd] = 0;
                                    }
                                    else
                                        CurNumbs[CurInd] = 0;
                                    continue;
                                }
                                break;
                            }
                            if (Completed)
                                break;
                            // Releases the previous choice of the advanced string before the
                            // forward walk assigns the new one; the muting branch has already done
                            // this.
                            if (!Replaced)
                            {
                                CountNotes[CurNotes[CurInd].Value]--;
                                CurNotes[CurInd] = null;
                            }
                        }

                        //Проход влево по струнам
                        int CurNumb = CurNumbs[CurInd];
                        // The chosen candidate's step is recorded and counted, then the next
                        // string is taken. An index out of range leaves the string without a note.
                        if (Candidates[CurInd].Count > 0 && CurNumb < Candidates[CurInd].Count)
                        {
                            CurNotes[CurInd] = GetStep(Fingerboard.GetNote(Candidates[CurInd][CurNumb]));
                            if (CurNotes[CurInd] != null)
                                CountNotes[CurNotes[CurInd].Value]++;
                            else
                                CurNotes[CurInd] = GetStep(Fingerboard.GetNote(Candidates[CurInd][CurNumb]));
                        }
                        CurInd++; //переход на следующую струну
                    }
                    // Tries the next bass position in the same window, after the one just used.
                    BassPos++;
                }
            }
        }
		
        /// <summary>
        /// Reads ChE as it stands, since this method parses no chord name, and adds text lines to
        /// fullText. Passing true drops UnnecessaryPlay steps from the required notes.
        /// </summary>
        public void FindLayouts2(bool UnnecessaryNotes)
        {
            FullText = "";
            fullText.Clear();
			
			//Цикл по сдвигам
			for (int Shift = 0; Shift < FretCount - FretMaxCount; Shift++)
			{
				// Shifts run from 0 to FretCount - FretMaxCount - 1, so with 13 and 4 the last
				// window starts at fret 8. i is the string and n the fret offset of the bass
				// search, and both persist across passes.
				int i = 0;
				int n = -1;
					
				while (true)
				{
					//Find bass note
					bool bassFound = false;
					int[] Numbs = new int[GT.Notes.Count];
					for (int j = 0; j < GT.Notes.Count; j++)
						Numbs[j] = -1;
					bool isBass = false;
					
					// The open string is tested first, then the frets at Shift plus n. After
					// FretMaxCount offsets the search moves to the next string. isBass marks an
					// open bass, which is recorded as fret 0.
					while (true)
					{
						if (ChE.NoteBass.EqualsNote(GT.Notes[i]))
						{
							bassFound = true;
							isBass = true;
							break;
						}
						n++;
						
						//Начинаем новую струну
						if (n >= FretMaxCount)
						{
							n = 0;
							i++;
							if (i >= GT.Notes.Count)
								break;
							
							if (ChE.NoteBass.EqualsNote(GT.Notes[i]))
							{
								bassFound = true;
								isBass = true;
								break;
							}
						}
						
						//Бьём в точку
						if (ChE.NoteBass.EqualsNote(GT.Notes[i] + n + Shift))
						{
							bassFound = true;
							isBass = false;
							break;
						}
					}
					
					if (!bassFound)
						break;
					// A bass on the last string leaves nothing above it, so the search for this
					// shift stops.
					if (i >= GT.Notes.Count - 1)
						break;
					
					if (isBass)
						Numbs[i] = 0;
					else
						Numbs[i] = n + Shift;
					
					//Собираем обязательные ноты
					List<NoteHandler> NecessaryNotes = new List<NoteHandler>();					
					// Required notes are the distinct pitches formed by root plus step.
					// OnlyOneTimePlay steps are never required.
					foreach (StepHandler Step in ChE.Steps)
					{
						if (Step.Status == StepStatus.UnnecessaryPlay && UnnecessaryNotes == true)
							continue;
						
						if (Step.Status == StepStatus.OnlyOneTimePlay)
							continue;
						
						NoteHandler N = Step.Note + ChE.NoteMain;
						bool Exists = false;
						
						//Проверка, чтобы не было двух одинаковых нот
						foreach (NoteHandler Nt in NecessaryNotes)
						{
							if (N.EqualsNote(Nt))
							{
								Exists = true;
								break;
							}
						}
						
						if (!Exists)
							NecessaryNotes.Add(N);
					}
					
					// From here on, i is the first string above the bass.
					i++;
					
					//Собираем все возможные позиции на каждой следующей струне
					List<NotePosition>[] Candidates = new List<NotePosition>[GT.Notes.Count];
					for (int j = 0; j < Candidates.Length; j++)
						Candidates[j] = new List<NotePosition>();
						
					//Заполняем открытыми нотами
					bool Fail = false;
					// Open candidates are stored with fret -Shift so that adding Shift later gives
					// 0. Window frets are stored as offsets k, and each position keeps the first
					// required note it matches.
					for (int j = i; j < GT.Notes.Count; j++)
					{
						foreach (NoteHandler Nt in NecessaryNotes)
						{
							if (Nt.EqualsNote(GT.Notes[j]))
							{
								Candidates[j].Add(new NotePosition( j, -Shift, Nt ));
								break;
							}
						}
						
						//Заполняем интервалом
						for (int k = 0; k < FretMaxCount; k++)
						{
							foreach (NoteHandler Nt in NecessaryNotes)
							{
								if (Nt.EqualsNote(GT.Notes[j] + k + Shift))
								{
									Candidates[j].Add(new NotePosition( j, k, Nt));
									break;
								}
							}
						}
						
						// A string with no usable position fails the pass. The continue restarts
						// the bass search with i already one string higher.
						if (Candidates[j].Count == 0)
						{
							Fail = true;
							break;
						}
					}
					
					if (Fail)
						continue;
					
					
					//Создаём цикл по аккордам
					n = GT.Notes.Count;
					// One odometer digit per string from i upward. An n equal to Count means a
					// full setting is ready to evaluate; a lower n is the digit to advance.
					int[] NecessaryNotes_Counter = new int[GT.Notes.Count];
					bool carry = false;
	
					while (NecessaryNotes_Counter[i] < Candidates[i].Count)
					{
						if (n >= GT.Notes.Count)
						{
							n = GT.Notes.Count-1;
							// The bass is seeded when it is the root, so the root need not appear
							// again above it.
							List<NoteHandler> CurrentNecessaryNotes = new List<NoteHandler>();
							//Проверка на бас
							if (ChE.NoteBass.EqualsNote(ChE.NoteMain))
								CurrentNecessaryNotes.Add(ChE.NoteBass);
							//Собираем комбинацию
							for (int k = i; k < GT.Notes.Count; k++)
							{
								// Adds Shift to the stored offset to get the absolute fret; an
								// open candidate gives -Shift plus Shift, which is 0.
								Numbs[k] = Candidates[k][NecessaryNotes_Counter[k]].stringNumb + Shift;
								
								//Проверка на наличие обязательных нот
								bool Exists = false;
								foreach (NoteHandler Nt in CurrentNecessaryNotes)
								{
									if (Nt.EqualsNote(Candidates[k][NecessaryNotes_Counter[k]].Note))
									{
										Exists = true;
										break;
									}
								}
								
								if (!Exists)
								{
									CurrentNecessaryNotes.Add(Candidates[k][NecessaryNotes_Counter[k]].Note);
								}
							}

							//Если комбинация набралась
							if (CurrentNecessaryNotes.Count == NecessaryNotes.Count)
							{
								//Проверка на зажимание
								int OffSet = 0;
								// If any string from the bass up is open, strings not at 0 are
								// counted and up to five pass. Otherwise strings off fret Shift
								// are counted and up to four pass. Example: Shift 2 with frets 2,
								// 4, 4, 3, 2 counts three and passes.
								bool OpenedBass = false;
								
								for (int j = i-1; j < GT.Notes.Count; j++)
								{
									if (Numbs[j] == 0) //открытая нота
										OpenedBass = true;
								}
								for (int j = i-1; j < GT.Notes.Count; j++)
								{
									if (OpenedBass)
									{
										if (Numbs[j] != 0)
											OffSet++;
									}
									else
										if (Numbs[j] != Shift)
											OffSet++;
								}
								
								if ((OpenedBass && OffSet <= 5) || !OpenedBass && OffSet <= 4)				
								{
									// Strings are listed from the highest index down, with x for
									// -1. Only lines not already in fullText are kept.
									FullText = "";
									for (int j = GT.Notes.Count-1; j >= 0; j--)
									{
										if (Numbs[j] == -1)
											FullText += "x ";
										else
											FullText += Numbs[j].ToString() + " ";
									}
									
									//Проверка, существует ли данная комбинация
									bool IsNew = true;
									foreach (String ft in fullText)
									{
										if (ft == FullText)
										{
											IsNew = false;
											break;
										}
									}
									if (IsNew)
										fullText.Add(FullText);
								}
							}
							continue;
						}
						else
						{
							// Increments digit n; on overflow it resets that digit and moves to
							// the lower string. Falling below i leaves carry set, which ends the
							// enumeration. Otherwise the higher digits reset and n returns to
							// Count.
							carry = true;
							do
							{
								NecessaryNotes_Counter[n]++;
								if (NecessaryNotes_Counter[n] >= Candidates[n].Count)
								{
									NecessaryNotes_Counter[n] = 0;
									n--;
									if (n < i)
									{
										carry = true;
										break;
									}
									else
										continue;
								}
								else
								{
									n++;
									if (n < GT.Notes.Count)
										for (int j = n; j < GT.Notes.Count; j++)
											NecessaryNotes_Counter[j] = 0;
									
									n = GT.Notes.Count;
									carry = false;
									break;
								}
							} while (carry);
						}
						if (carry)
							break;
					}
				}
            }
        }
        /// <summary>
        /// Greedy search over 12 shifts. It puts one fret on each following string per required
        /// step and adds each result to the lines that ToString prints.
        /// </summary>
        public void FindLayouts()
        {
            FullText = "";
            fullText.Clear();

            //обязательные ноты. они удаляются по мере добавления нот на гриф
            List<NoteHandler> NecessaryNotes = new List<NoteHandler>();
            int[] Numbs = new int[GT.Notes.Count];
            for (int j = 0; j < GT.Notes.Count; j++)
                Numbs[j] = -1;

            for (int i = 0; i < 12; i++) //сдвиг
            {
                // Sets where the first step's search begins. Each pass advances this by one fret
                // and moves to the next string after FretMaxCount frets.
                int CurPosInd = 0; //первая нота в квадрате
                int CurPosNumb = 0;

                while (CurPosInd != GT.Notes.Count - 1) //нужно, например, для ми-до
                {
                    int PosInd = CurPosInd;
                    int PosNumb = CurPosNumb;
                    bool EnableNotNecessaryNote = true;

                    //заполняем обязательные ноты
                    NecessaryNotes.Clear();
                    // All step pitches start as required, UnnecessaryPlay ones included. Each
                    // match removes one, so a pitch is used at most once per pass.
                    for (int j = 0; j < ChE.Steps.Count; j++)
                        NecessaryNotes.Add(ChE.Steps[j].Note + ChE.NoteMain);

                    //заполняем номерами ладов ноты, котоыре заошли в голову
                    for (int j = 0; j < GT.Notes.Count; j++)
                        Numbs[j] = -1;

                    for (int j = 0; j < ChE.Steps.Count; j++) //Step'ы
                    {
                        if (ChE.Steps[j].Status == StepStatus.UnnecessaryPlay)
                            continue;

                        bool Found = false;
                        
                        //Находим в этой позиции ноту
                        while (!Found)
                        {
                            //Проверка на обязательные ноты
                            for (int k = 0; k < NecessaryNotes.Count; k++)
                            {
                                // The position may match any remaining pitch, not only step j's;
                                // semitones are compared after casting to int.
                                if (NoteHandler.GetSemitone((int)NecessaryNotes[k])
                                    == NoteHandler.GetSemitone((int)(GT.Notes[PosInd] + PosNumb + i)))
                                {
                                    Found = true;
                                    NecessaryNotes.RemoveAt(k);

                                    break;
                                }
                            }

                            // если не найдено, перебираем далее
                            if (Found)
                                break;

                            //Перебор струна за струной
                            //     Струна закончилась?
                            PosNumb++;
                            // Frets 0 through FretMaxCount are tried, one more than FindLayouts2
                            // uses. Only the first step may move to another string; for later
                            // steps, leaving the string pushes PosInd past the end and ends
                            // placement.
                            if (PosNumb > FretMaxCount)
                            {
                                PosNumb = 0;
                                PosInd++;
                                if (j != 0)
                                    PosInd = GT.Notes.Count;

                                if (PosInd >= GT.Notes.Count - 1)
                                    break;
                            }
                        }


                        //finding the string and lad
                        if (PosInd >= GT.Notes.Count)
                            break;


                        // Placing the last step marks the pass complete, and only then is its line
                        // written.
                        if (j >= ChE.Steps.Count - 1)
                            EnableNotNecessaryNote = false;


                        //number of the note
                        Numbs[PosInd] = PosNumb;

                        //Запоминаем позицию первой ноты для следующего подбора
                        if ((j == 0)
                            && CurPosInd < PosInd)
                        {
                            CurPosInd = PosInd;
                            CurPosNumb = PosNumb;
                        }


                        //next dot is further
                        PosInd++;

                        // Each following step starts at fret 0 of the next string, so a pass puts
                        // at most one note on each string, in ascending order.
                        PosNumb = 0;

                        if (PosInd >= GT.Notes.Count - 1)
                            break;
                    }

                    #region Запись получившейся схемы при возможном наличии обызательных нот
                    if (!EnableNotNecessaryNote)
                    {
                        //printing the resulting layout
                        FullText = "";
                        // Printed frets add the shift i back. Lines are appended without a
                        // duplicate check.
                        for (int j = GT.Notes.Count - 1; j >= 0; j--)
                        {
                            if (Numbs[j] == -1)
                                FullText += "x ";
                            else
                                FullText += (i + Numbs[j]).ToString() + " ";
                        }

                        fullText.Add(FullText);
                    }
                    #endregion

                    //Считаем итерации
                    CurPosNumb++;
                    if (CurPosNumb > FretMaxCount)
                    {
                        CurPosNumb = 0;
                        CurPosInd++;
                    }
                }
            }
        }
        /// <summary>
        /// The header names each open string with the standard table, highest string first, with
        /// the names joined without separators. The stored lines follow it, and Layout from
        /// SearchLayouts is not included.
        /// </summary>
        public override string ToString()
        {
            string str = "\r\n\r\n";
            KeynoteConverter GN = new KeynoteConverter();
            for (int i = GT.Notes.Count - 1; i >= 0; i--)
            {
                str += GN[(int)GT.Notes[i]];
            }
            str += "\r\n";
            //печать позиций и результата
            foreach (string ft in fullText)
                str += "\r\n" + ft;

            return str;
        }
        #endregion

        #region ChordLayout
        /// <summary>
        /// Holds the line being built by the text searches.
        /// </summary>
        private string FullText;
        /// <summary>
        /// Notes holds one open-string pitch per string; the text searches index it the same way as
        /// their fret arrays.
        /// </summary>
        public GuitarTuning GT = new GuitarTuning();
        /// <summary>
        /// Read but never filled by the text searches, and unrelated to Chord, so the caller must
        /// extract a chord into it first.
        /// </summary>
        public ChordExtractor ChE = new ChordExtractor();
        /// <summary>
        /// Window width for the two text searches, independent of MaxFretShift.
        /// </summary>
        public int FretMaxCount = 4;

        /// <summary>
        /// One candidate in FindLayouts2. stringNumb holds the fret offset from Shift, or -Shift
        /// for an open string, and Note is the required pitch it supplies.
        /// </summary>
        private class NotePosition
        {
            public int stringInd;
            public int stringNumb;
            public NoteHandler Note;

            public NotePosition(int Ind, int Numb, NoteHandler N)
            {
                stringInd = Ind;
                stringNumb = Numb;
                Note = N;
            }
        }

        /// <summary>
        /// Text lines shown by ToString, cleared at the start of each text search.
        /// </summary>
        List<string> fullText = new List<string>();
        #endregion

    }
}
