namespace SongBook
{
    /// <summary>
    /// Marks that a file type puts into the converted text: chSIGN followed by a span kind opens a
    /// span, chSIGN followed by chSPAN_END closes it, and chSIGN followed by chVARIANT stands on a
    /// line of its own between two variants. None of them is a regular expression metacharacter,
    /// so patterns built from them match them literally, and none can occur in a song file.
    /// </summary>
    public static class SeparatingChar
    {
        public const string chSIGN = "\u0001";
        public const string chSPAN_CHORD = "C";
        public const string chSPAN_TAB = "T";
        public const string chSPAN_COMMENT = "K";
        public const string chSPAN_END = "E";
        public const string chVARIANT = "V";

        /// <summary>
        /// One chord name inside a chord line, as group 1: a root A to H, a sharp or flat, the
        /// chord's kind and an optional "/bass".
        /// </summary>
        public const string rxCHORD = @"(?<![^\s(\[])([A-H][#b]?[^\s/()\[\],]*(?:/[A-H][#b]?)?)(?![^\s)\],])";
    }
}
