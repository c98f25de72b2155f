namespace branolix.m.UI
{
    /// <summary>
    /// The content viewer that the kiosk window drives: it loads a folder's content and pages
    /// through it.
    /// </summary>
    public interface IContentPresenter
    {
        bool Load(string folder);
        bool AllowKeyboard { get; }
        int CurrentPageIndex { get; }
        int PageCount { get; }
        bool NextPage();
        bool PreviousPage();
        void ToggleKeyboard();
    }
}
