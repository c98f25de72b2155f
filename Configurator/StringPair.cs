namespace App.Dialogs
{
    /// <summary>
    /// Pair of strings set once by the constructor; no member changes them afterward.
    /// </summary>
    public class StringPair
    {
        private string first;
        private string second;

        /// <summary>
        /// Stores both arguments unchecked, so nulls reach First and Second.
        /// </summary>
        public StringPair(string first, string second)
        {
            this.first = first;
            this.second = second;
        }

        public string First
        {
            get
            {
                return this.first;
            }
        }

        public string Second
        {
            get
            {
                return this.second;
            }
        }
    }
}
