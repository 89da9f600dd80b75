namespace CtiServerConnector
{
    using System.Net.Sockets;
    using TalleNor.Net;

    public partial class Control
    {
        public event Events.CTIServerConnected CTIServerConnected_Event;
        public event Events.CTIServerVersion CTIServerVersion_Event;
        public event Events.CTIServerDebug CTIServerDebug_Event;
        public event Events.Agent_State Agent_State_Event;
        public event Events.Terminated Terminated_Event;
        public event Events.Agent_Informations Agent_Informations_Event;
        public event Events.Established_Call Established_Call_Event;
        public event Events.Established_Call_With_Data Established_Call_With_Data_Event;
        public event Events.Incoming_Call Incoming_Call_Event;
        public event Events.Incoming_Call_With_Data Incoming_Call_With_Data_Event;
        public event Events.Identification_Asked Identification_Asked_Event;
        public event Events.Acd_Call_Informations Acd_Call_Informations_Event;
        public event Events.Automate_Call Automate_Call_Event;
        public event Events.Automate_Preview_Call Automate_Preview_Call_Event;
        public event Events.Automate_Preview_Result Automate_Preview_Result_Event;
        public event Events.Incoming_Script Incoming_Script_Event;
        public event Events.End_Of_Call End_Of_Call_Event;
        public event Events.Manually_Show_Data Manually_Show_Data_Event;
        public event Events.Manually_Show_Data_Webcallback Manually_Show_Data_Webcallback_Event;
        public event Events.Qualification Qualification_Event;
        public event Events.Recall Recall_Event;

        public event Events.CstaAlerting CstaAlerting_Event;
        public event Events.CstaClearCall CstaClearCall_Event;
        public event Events.CstaConference CstaConference_Event;
        public event Events.CstaConnectionClear CstaConnectionClear_Event;
        public event Events.CstaDelivered CstaDelivered_Event;
        public event Events.CstaDiverted CstaDiverted_Event;
        public event Events.CstaEstablished CstaEstablished_Event;
        public event Events.CstaFailed CstaFailed_Event;
        public event Events.CstaHoldMe CstaHoldMe_Event;
        public event Events.CstaHoldOther CstaHoldOther_Event;
        public event Events.CstaNetworkReached CstaNetworkReached_Event;
        public event Events.CstaOriginated CstaOriginated_Event;
        public event Events.CstaQueue CstaQueue_Event;
        public event Events.CstaRetrieved CstaRetrieved_Event;
        public event Events.CstaRecord CstaRecord_Event;
        public event Events.CstaServiceInitiated CstaServiceInitiated_Event;  
        public event Events.CstaTransfered CstaTransfered_Event;
        public event Events.TransferedData TransferedData_Event;

        private void OnConnected()
        {
            if (CTIServerConnected_Event != null)
            {
                CTIServerConnected_Event();
                if (CTIServerVersion_Event != null)
                    this.CTIServerVersion_Event("0.9");
            }
        }
    }
}
