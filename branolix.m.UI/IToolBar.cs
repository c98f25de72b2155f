namespace branolix.m.UI
{
    /// <summary>
    /// The tool bar of the content window: page counter, paging and keyboard buttons.
    /// </summary>
    public interface IToolBar
    {
        string MenuTitle { get; set; }
        void SetPageCounter(int current, int count);
        void HideNavigationButtons();
        void ShowKeyboardButton();
        void HideKeyboardButton();
    }
}
