/*
 * Scores how well a text fits this tab-indented song format and rewrites it into text marked up
 * with SeparatingChar markers. AnalyzeSimilarity stores the input in m_text, which GetModifiedText
 * reads. The rewrite is a fixed chain of regex passes over m_modifiedText, and each pass relies on
 * the tabs and markers left by the passes before it.
 */
using SongBook;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace FileTypes
{
	internal class Pesennik : FileType
	{
		private string rxCHOORD1 = "^>(.*)$";

		private string rxCHOORD2 = "<(.*?)>";

		private string rxCOMMENT1 = "^(\\([^\\)]+\\))\\t";

		private string rxCOMMENT2 = "^([^\\t\\s:]+:)";

		private string rxCOMMENT3 = "^!(.+)$";

		private string rxLOOP = "^(.*)([\\}\\/\\\\].*)$";

		private string rxTAB1 = "\\[([^\\]]*)\\]";

		private string rxTAB2 = "\\t(\\|.*)$";

		private string rxTAB3 = "\\t([1-7]\\).*)$";

		private string rxTABULATION = "^([^\\t]*)(\\t\\t?)";

		private string rxVARIANT = "\n-\n";

		public override double AnalyzeSimilarity(string Text)
		{
			// The score is the share of lines that contain a tab: 10 lines with 4 tabbed gives
			// 0.4.
			Regex regex = new Regex("^(.*)$", RegexOptions.Multiline);
			int lineCount = 0;
			int tabbedLineCount = 0;
			foreach (Match match in regex.Matches(Text))
			{
				lineCount++;
				if (match.Value.IndexOf("\t") >= 0)
				{
					tabbedLineCount++;
				}
			}
			this.m_text = Text;
			GC.Collect();
			GC.WaitForPendingFinalizers();
			if (lineCount == 0)
			{
				return 0.0;
			}
			return (double)tabbedLineCount / lineCount;
		}

		protected override string GetModifiedText()
		{
			if (this.m_text == "")
			{
				return "";
			}
			this.m_modifiedText = this.m_text.Replace("\r", "");
			// A chord line directly above a label is moved below the label: ">Am\nChorus: text"
			// becomes "Chorus:>Am\n text". The next pass then splits the label off, so the chords
			// stay above the lyrics they belong to.
			Regex regex = new Regex("^(>.*)$\\n^([^\\t\\n:]+:|\\([^\\)]+\\)\\t)", RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, "$2$1\n");
			regex = new Regex("^([^\\t\\n:]+:|\\([^\\)]+\\)\\t)", RegexOptions.Multiline);
			// Puts each label on its own line, followed by a tab. A label ends within its own line.
			this.m_modifiedText = regex.Replace(this.m_modifiedText, "$1\t\n");
			regex = new Regex(this.rxCHOORD1, RegexOptions.Multiline);
			// A line starting with '>' becomes one chord span holding the rest of the line,
			// without the '>'.
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_CHORD + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			regex = new Regex(this.rxCHOORD2, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_CHORD + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			Match match = new Regex(SeparatingChar.chSIGN + SeparatingChar.chSPAN_CHORD + "(.*?)" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END).Match(this.m_modifiedText);
			// Each chord span is replaced by its inner text, with every SeparatingChar.rxCHORD
			// match wrapped in its own span. The search resumes after the inserted text, so the
			// new spans are not split again.
			while (match.Success)
			{
				string value = new Regex(SeparatingChar.rxCHORD).Replace(match.Groups[1].Value, SeparatingChar.chSIGN + SeparatingChar.chSPAN_CHORD + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
				this.m_modifiedText = this.m_modifiedText.Remove(match.Index, match.Length);
				this.m_modifiedText = this.m_modifiedText.Insert(match.Index, value);
				match = new Regex(SeparatingChar.chSIGN + SeparatingChar.chSPAN_CHORD + "(.*?)" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END).Match(this.m_modifiedText, match.Index + value.Length);
			}
			regex = new Regex(this.rxTAB1, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_TAB + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			// A tab followed by '|', or by a digit from 1 to 7 and ')', opens a tab span that runs
			// to the end of the line, and that tab is dropped.
			regex = new Regex(this.rxTAB2, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_TAB + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			regex = new Regex(this.rxTAB3, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_TAB + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			// The tab after a parenthesised comment is written back so that the tabulation pass
			// still sees it.
			regex = new Regex(this.rxCOMMENT1, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_COMMENT + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END + "\t");
			regex = new Regex(this.rxCOMMENT2, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_COMMENT + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			regex = new Regex(this.rxCOMMENT3, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, SeparatingChar.chSIGN + SeparatingChar.chSPAN_COMMENT + "$1" + SeparatingChar.chSIGN + SeparatingChar.chSPAN_END);
			// This is a plain string replace that marks a line holding only '-' as a variant
			// break.
			this.m_modifiedText = this.m_modifiedText.Replace(this.rxVARIANT, "\n" + SeparatingChar.chSIGN + SeparatingChar.chVARIANT + "\n");
			// Deletes the first tab on each line, and a second tab right after it, while keeping
			// the text before them.
			regex = new Regex(this.rxTABULATION, RegexOptions.Multiline);
			this.m_modifiedText = regex.Replace(this.m_modifiedText, "$1");
			this.m_modifiedText = this.m_modifiedText.Replace("\n", "\r\n");
			GC.Collect();
			GC.WaitForPendingFinalizers();
			return this.m_modifiedText;
		}
	}
}
