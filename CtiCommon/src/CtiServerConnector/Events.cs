/*
 * Declares delegate types that give the callback signatures for agent, call and server
 * notifications; the class holds no state, so other code must declare fields or events of these
 * types and invoke them to use the signatures. Every delegate except the three server-level ones
 * starts with the agent number as a string. Where a call is involved, the second parameter is
 * usually a call reference string, and the remaining parameters are party numbers or free-form
 * data.
 */
using System.Net.Sockets;
using TalleNor.Net;

namespace CtiServerConnector
{
    public class Events
    {
        /// <summary>
        /// The constructor does nothing; instances carry no members beyond the nested delegate
        /// types.
        /// </summary>
        public Events() { }

        public delegate void Qualification(string agentNum, string refCom, string QualificationId, string QualificationLabel);
        public delegate void Established_Call(string agentNum, string caller, string called);
        public delegate void End_Of_Call(string agentNum, string caller, string called);
        public delegate void Incoming_Call(string agentNum, string caller, string called);
        public delegate void Manually_Show_Data(string agentNum, string refCom, string caller, string called);
        public delegate void Manually_Show_Data_Webcallback(string agentNum, string refCom, string caller, string called, string idList);
        /// <summary>
        /// This differs from Established_Call by taking a data string in the caller position. A
        /// handler therefore receives the data directly instead of a caller number.
        /// </summary>
        public delegate void Established_Call_With_Data(string agentNum, string data, string called);
        public delegate void Incoming_Call_With_Data(string agentNum, string data, string called);
        public delegate void Terminated(string agentNum);
        public delegate void Identification_Asked(string agentNum, string refCom, string caller, string called);
        /// <summary>
        /// Agent_State is the only delegate with a parameter that is not a string; it passes an
        /// AgentState value.
        /// </summary>
        public delegate void Agent_State(string agentNum, AgentState etatAgent);
        public delegate void Recall(string agentNum, string refCom, string recallDate, string recallResult);
        public delegate void Agent_Informations(string agentNum, string agentName, string agentNumber, string num_post);
        public delegate void Automate_Call(string agentNum, string ticketId, string ContactId, string info);
        public delegate void Automate_Preview_Call(string agentNum, string ticketId, string ContactId, string info);
        public delegate void Automate_Preview_Result(string agentNum, string ticketId, string ContactId, string info);
        public delegate void TransferedData(string agentNum, string refCom, string data);
        public delegate void Acd_Call_Informations(string agentNum, string refCom, string acd_name, string time_wait);
        /// <summary>
        /// These three server-level callbacks take no agent number, so they are not tied to any
        /// single agent.
        /// </summary>
        public delegate void CTIServerConnected();
        public delegate void CTIServerVersion(string version);
        public delegate void CTIServerDebug(string debug_info);
        public delegate void Incoming_Script(string agentNum, string scriptId, string acdId, string ContactId);
        public delegate void CstaOriginated(string agentNum, string refCom, string called);
        public delegate void CstaNetworkReached(string agentNum, string refCom, string called);
        public delegate void CstaDelivered(string agentNum, string refCom, string called);
        public delegate void CstaEstablished(string agentNum, string refCom, string caller, string called);
        public delegate void CstaConnectionClear(string agentNum, string refCom, string caller, string called);
        public delegate void CstaRetrieved(string agentNum, string refCom, string caller);
        public delegate void CstaDiverted(string agentNum, string refCom, string caller);
        /// <summary>
        /// This delegate carries both the old and the new call reference, which lets a handler
        /// re-key anything it stored under the old one.
        /// </summary>
        public delegate void CstaTransfered(string agentNum, string oldRefCom, string caller, string newRefCom);
        public delegate void CstaConference(string agentNum, string refCom, string conf1, string conf2);
        public delegate void CstaAlerting(string agentNum, string refCom, string caller, string called);
        public delegate void CstaHoldMe(string agentNum, string refCom, string caller);
        public delegate void CstaHoldOther(string agentNum, string refCom, string caller);
        public delegate void CstaClearCall(string agentNum, string refCom, string caller);
        /// <summary>
        /// This delegate and CstaFailed carry only the agent and the call reference, with no party
        /// numbers.
        /// </summary>
        public delegate void CstaServiceInitiated(string agentNum, string refCom);
        public delegate void CstaFailed(string agentNum, string refCom);
        public delegate void CstaQueue(string agentNum, string refCom, string caller);
        public delegate void CstaRecord(string agentNum, string refCom, string recordId);
    }
}
