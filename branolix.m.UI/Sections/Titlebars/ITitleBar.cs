namespace branolix.m.UI.Sections.Titlebars
{
    /// <summary>
    /// The title bar of the content window: the menu title and the page counter.
    /// </summary>
    public interface ITitleBar
    {
        string MenuTitle { get; set; }
        string PageCounter { get; set; }
        void SetPageCounter(int current, int count);
    }
}
