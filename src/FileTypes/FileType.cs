namespace FileTypes
{
    /// <summary>
    /// A song file format. AnalyzeSimilarity scores how well a text fits the format, from 0 to 1,
    /// and keeps the text; ModifiedText then gives it converted, with SeparatingChar marks.
    /// </summary>
    public abstract class FileType
    {
        protected string m_text = "";
        protected string m_modifiedText = "";

        public abstract double AnalyzeSimilarity(string Text);

        protected abstract string GetModifiedText();

        public string ModifiedText
        {
            get { return GetModifiedText(); }
        }
    }
}
