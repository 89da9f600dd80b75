/*
 * Lists the command codes sent to the CTI server. GetMessageCommand formats the chosen value as a
 * two-digit opcode ahead of the pipe-separated parameters.
 */
namespace CtiCommon
{
    public enum MethodsToCtiServer
    {
        Synchro = 0,
        Deprecated_MakeCall = 1,
        SendIdentification = 2,
        Deprecated_StartMode = 3,
        MakeCall = 4,
        ConsultCall = 5,
        ReconnectCall = 6,
        ClearCall = 7,
        TransferCall = 8,
        AnswerCall = 9,
        TransferData = 10,
        ChangeAgentState = 11,
        HoldCall = 12,
        RetrieveCall = 13,
        RedirectCall = 14,
        /// <summary>
        /// The codes are not contiguous: 15-20 and 34-79 have no member, so casting those numbers
        /// gives unnamed values.
        /// </summary>
        SynchroSocket = 21,
        Deprecated_AskSupervision = 27,
        EndAutomateCall = 28,
        EndAutomatePreviewCall = 29,
        ChangeAgent = 30,
        Deprecated_AbortAutomateCall = 31,
        LogonAutomateCampaign = 32,
        LogoutAutomateCampaign = 33,
        RegisterAgent = 80,
        UnregisterAgent = 81,
        RegisterAgentState = 82,
        UnregisterAgentState = 83,
        DisconnectAgent = 98,
        /// <summary>
        /// 99 is the largest value that still fits the two-digit opcode field.
        /// </summary>
        Quit = 99,
    }
}
