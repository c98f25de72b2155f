namespace branolix.FrontFace.TK.ContentPresenters
{
    /// <summary>
    /// Defines the two playback states, Play and Pause.
    /// </summary>
    public enum PlaybackMode
    {
        Play,
        Pause
    }

    /// <summary>
    /// Shared contract for the content presenters so the host can load a folder, move between pages
    /// and toggle the keyboard without knowing the content type. Page methods return false instead
    /// of throwing when no move is possible.
    /// </summary>
    public interface IMediaControl
    {
        /// <summary>
        /// Returns the current page index.
        /// </summary>
        int CurrentPageIndex { get; }
        /// <summary>
        /// Returns the number of loaded pages.
        /// </summary>
        int PageCount { get; }
        /// <summary>
        /// Returns true if animation currently allowed.
        /// </summary>
        bool AllowAnimation { get; }
        /// <summary>
        /// Returns 'true' if keyboard support is available.
        /// </summary>
        bool AllowKeyboard { get; }
        /// <summary>
        /// This method loads the first matching document in the given folder.
        /// </summary>
        /// <param name="folder">The path to a folder that contains the documents need to load.</param>
        /// <returns>Returns true if loading was successfull.</returns>
        bool Load(string folder);
        /// <summary>
        /// Navigates to the next page if possible.
        /// </summary>
        /// <returns>Returns true if page change was successfull.</returns>
        bool NextPage();
        /// <summary>
        /// Navigates to the previos page if possible.
        /// </summary>
        /// <returns>Returns true if page change was successfull.</returns>
        bool PreviousPage();
        /// <summary>
        /// Stops playback.
        /// </summary>
        void Stop();
        /// <summary>
        /// Toggles the visibility state of a virtual keyboard.
        /// </summary>
        void ToggleKeyboard();

        
    }
}
