namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Window message numbers
    /// </summary>
    internal class WIN32Constants
    {
        internal const int WM_MOUSEMOVE = 0x0200;
    }
}
