/*
 * Lists the event codes that come from the CTI server. MethodsTools.GetMessageCommand writes a
 * value's integer form as the two-digit opcode at the head of a message.
 */
namespace CtiCommon
{
    /// <summary>
    /// Liste des operateurs en reponse d'un automate à destination de PcbNortel
    /// </summary>
    public enum EventsFromCtiServer
    {
        /// <summary>
        /// Codes run from 1 to 32 with no gaps. Because the opcode is formatted with "00", any
        /// value above 99 would widen the field to three digits.
        /// </summary>
        Incoming_Call = 1,
        Incoming_Call_With_Data = 2,
        Identification_Asked = 3,
        Dialing_Result = 4,
        Lost_Call = 5,
        Established_Call = 6,
        Established_Call_With_Data = 7,
        End_Of_Call = 8,
        CSTA_Event = 9,
        Agent_State = 10,
        Outgoing_Call = 11,
        Manually_Show_Data = 12,
        Agent_Informations = 13,
        Evt_Synchro_Socket = 14,
        Evt_Nortel_PCBInitialized = 15,
        Evt_Nortel_PCBNotInitialized = 16,
        Terminated = 17,
        Evt_Nortel_PCBShutDown = 18,
        Evt_Nortel_LogOn = 19,
        Evt_Nortel_LogOff = 20,
        Evt_Nortel_Ready = 21,
        Evt_Nortel_NotReady = 22,
        Evt_Nortel_TapiErr = 23,
        Supervision = 24,
        Automate_Call = 25,
        Automate_Preview_Call = 26,
        Automate_Preview_Result = 27,
		Incoming_Script = 28,
        Acd_Call_Informations = 29,
        Manually_Show_Data_Webcallback = 30,
        Recall = 31,
        Qualification = 32
    }

}
