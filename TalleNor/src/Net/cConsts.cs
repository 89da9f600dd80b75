namespace TalleNor.Net
{
    /// <summary>
    /// Contains constants common to communication between a client and a server
    /// </summary>
    public class cConsts
    {
        /// <summary>
        /// Start-of-text control character that opens a framed message.
        /// </summary>
        public const char STX = (char)0x02;
        /// <summary>
        /// End-of-text control character that closes a framed message.
        /// </summary>
        public const char ETX = (char)0x03;
        /// <summary>
        /// Acknowledgement control character.
        /// </summary>
        public const char ACK = (char)0x06;
        /// <summary>
        /// The field separator
        /// </summary>
        public const char VELVOVO_SEPARATOR = '|';
        /// <summary>
        /// Field separator character
        /// </summary>
        public const char ISI_SEPARATOR = (char)0x7C;
        /// <summary>
        /// Private constructor so the class only serves as a holder of constants and is never
        /// instantiated.
        /// </summary>
        private cConsts() { }
    }
}
