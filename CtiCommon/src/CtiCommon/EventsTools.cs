/*
 * Reads a numeric opcode from the end of a fixed-length event string, and defines the numbered
 * CSTA call events.
 */
namespace CtiCommon
{
    public class EventsTools
    {
        /// <summary>
        /// A 7-character string gives its last two characters and a 6-character string gives its
        /// last one, so "ABCDE12" gives "12". Any other length returns an error text instead of an
        /// opcode, and a null string throws on s.Length.
        /// </summary>
        public static string GetOpcode(string s)
        {
            if (s.Length == 7) return s.Substring(s.Length - 2);
            else if (s.Length == 6) return s.Substring(s.Length - 1);
            else return "EventGetOpcodeError : " + s;
        }
        public static int GetIntOpcode(string s)
        {
            int o;
            // When GetOpcode returns its error text or anything other than digits, TryParse leaves
            // o at 0, so an unreadable opcode comes back as 0.
            int.TryParse(GetOpcode(s), out o);
            return o;
        }

    }
    /// <summary>
    /// Values are contiguous from 1 to 25, so each fits the one- or two-digit tail that GetOpcode
    /// reads.
    /// </summary>
    public enum CstaEvents
    {
        CSTA_INITIATED = 1,
        CSTA_FAILED = 2,
        CSTA_CLEAR = 3,
        CSTA_ORIGINATED = 4,
        CSTA_DELIVERED = 5,
        CSTA_ESTABLISHED = 6,
        CSTA_QUEUE = 7,
        CSTA_DIVERTED = 8,
        CSTA_ALERTING = 9,
        CSTA_CALL_CLEAR = 10,
        CSTA_CONFERENCE = 11,
        CSTA_HELD_ME = 12,
        CSTA_NETWORK_REACHED = 13,
        CSTA_RETRIEVED = 14,
        CSTA_CLEAR_MCDU = 15,
        CSTA_HELD_OTHER = 16,
        CSTA_TRANSFERED = 17,
        CSTA_TRANSFERED_DATA = 18,
        CSTA_RESERVED_19 = 19,
        CSTA_RESERVED_20 = 20,
        CSTA_RESERVED_21 = 21,
        CSTA_RESERVED_22 = 22,
        CSTA_RESERVED_23 = 23,
        CSTA_RESERVED_24 = 24,
        CSTA_RECORD = 25
    }
}
