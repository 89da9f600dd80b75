/*
 * Checks the framing helpers from CtiCommon: building a frame, joining trailing fields and reading
 * the opcode back.
 */
using CtiCommon;
using Xunit;

namespace Tests
{
    public class FrameTests
    {
        private const string STX = "\u0002";

        [Fact]
        public void GetMessageCommandFramesTheBodyWithItsLength()
        {
            // The header is STX, 10 and the two-digit length of the body: 04|0123| has 8
            // characters, so the header reads 1008.
            Assert.Equal(STX + "1008" + "04|0123|", MethodsTools.GetMessageCommand(MethodsToCtiServer.MakeCall, "0123"));
            Assert.Equal(STX + "1003" + "99|", MethodsTools.GetMessageCommand(MethodsToCtiServer.Quit));
            Assert.Equal(STX + "1008" + "10|12|1|", MethodsTools.GetMessageCommand(EventsFromCtiServer.Agent_State, new[] { "12", "1" }));
        }

        [Fact]
        public void GetRemainingParamsJoinsFromTheOffset()
        {
            string[] fields = { "a", "b", "c", "" };
            // The empty last field adds nothing, and an offset at or past the end gives an empty
            // string.
            Assert.Equal("b|c|", MethodsTools.GetRemainingParams(fields, 1));
            Assert.Equal("", MethodsTools.GetRemainingParams(fields, 4));
            Assert.Equal("", MethodsTools.GetRemainingParams(fields, 9));
        }

        [Fact]
        public void GetOpcodeReadsSevenAndSixCharacterHeaders()
        {
            Assert.Equal("25", EventsTools.GetOpcode(STX + "102225"));
            Assert.Equal(25, EventsTools.GetIntOpcode(STX + "102225"));
            Assert.Equal("9", EventsTools.GetOpcode(STX + "10229"));
            Assert.Equal(9, EventsTools.GetIntOpcode(STX + "10229"));
            // The string 1234, which lacks STX, gives an error text from GetOpcode and 0 from
            // GetIntOpcode.
            Assert.Equal("EventGetOpcodeError : 1234", EventsTools.GetOpcode("1234"));
            Assert.Equal(0, EventsTools.GetIntOpcode("1234"));
        }
    }
}
