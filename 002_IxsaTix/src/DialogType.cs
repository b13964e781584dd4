namespace IxsaTix
{
    /// <summary>
    /// The buttons a MessageBoxScreen offers.
    /// </summary>
    public enum DialogType
    {
        Ok,
        OkCancel,
        OkHiddenCancel,
        YesNo,
        YesCancel
    }
    
    /// <summary>
    /// The words of the dialog buttons.
    /// </summary>
    public static class CommonMessages
    {
        public const string DialogOK = "OK";
        
        public const string DialogCancel = "Cancel";
        
        public const string DialogYes = "Yes";
        
        public const string DialogNo = "No";
    }
}
