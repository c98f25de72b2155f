namespace branolix.m
{
    /// <summary>
    /// Fixed names the kiosk shares: the core application's settings name and the PIN that holds
    /// while none is stored.
    /// </summary>
    public static class LanguageResources
    {
        public const string strCoreApplication = "FrontFace.TK.Core";
        public const string strPassword = "1234";
    }
}
