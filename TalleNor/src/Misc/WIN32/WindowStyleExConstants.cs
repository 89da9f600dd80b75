namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Index of the extended window style and the extended style flags
    /// </summary>
    internal class WindowStyleExConstants
    {
        internal const int GWL_EXSTYLE = -20;
        internal const int WS_EX_NOACTIVATE = 0x08000000;
        internal const int WS_EX_LAYERED = 0x00080000;
        internal const int WS_EX_TRANSPARENT = 0x00000020;
    }
}
