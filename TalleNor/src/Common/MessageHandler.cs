namespace TalleNor.Common
{
    /// <summary>
    /// A generalized message handling delegate for passing debug and stat information to controls
    /// for display to the user via a time-lapse.
    /// </summary>
    /// <param name="sender">the object of the update</param>
    /// <param name="Message">the message to send</param>
    public delegate void MessageHandler(object sender, string Message);
}
