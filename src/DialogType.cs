namespace BitrateTool
{
    public enum DialogType
    {
        Info,
        Warning,
        Error
    }
}
