namespace branolix.m.UI
{
    /// <summary>
    /// The kiosk's content window: HideWindow closes the content and returns to the menu.
    /// </summary>
    public interface IContentWindow
    {
        void HideWindow();
    }
}
