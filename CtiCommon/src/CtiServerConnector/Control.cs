namespace CtiServerConnector 
{
    using System;
    using System.Net.Sockets;
    using System.Text;
    using TalleNor.Net;
    using CtiCommon;

    public partial class Control
    {
        /// <summary>
        /// Stays null until Connect runs. Every send method below returns false while it is null.
        /// </summary>
        private SimpleTCPClient serverLink = null;


        /// <summary>
        /// The link is stopped but the field keeps its reference, so the send methods still see a
        /// non-null link after a close.
        /// </summary>
        private void serverLink_ClientClosed(object sender, EventArgs e)
        {
			if (this.serverLink != null)
				this.serverLink.Stop();
        }

        /// <summary>
        /// Parses one received frame and raises the matching event. Every failure inside is caught
        /// at the bottom and reported through CTIServerDebug_Event, so one bad frame never stops
        /// the reading of later ones.
        /// </summary>
        private void serverLink_DataRead(SimpleTCPClient client, string data)
        {
            try
            {
				if (data == null) return;
				
				// The bare "quit" text is tested before the start-of-text check because it carries
				// no frame header. It stops the client without raising any event.
				if (data.Equals("quit"))
				{
					client.Stop();
                    return;
				}

                //Verify if we have correctly receive the command from CTI server
                if (data.StartsWith("\u0002"))
                {
                    //Get all the argument of the command we received :
                    //    -> The fisrt argument is the OPCode. The opcode is a reference of the possible commands.
                    //    -> Next, arguments are the method parameters sent.
                    string[] tab = data.Split('|');

                    //!!!!! ALWAYS test if the length of argument is not under 1 !!!!
                    if (tab.Length > 0)
                    {
                        //Cast string to OPCode Enum (used to know the received command)
						EventsFromCtiServer cmd = (EventsFromCtiServer)Enum.Parse(typeof(EventsFromCtiServer), EventsTools.GetOpcode(tab[0]));
                        // cmd comes from tab[0], which holds everything before the first pipe,
                        // header included. Enum.Parse throws on an unknown name, which sends the
                        // frame to the catch below. A pipe inside a parameter shifts every later
                        // field by one index.
                        if (CTIServerDebug_Event != null) CTIServerDebug_Event("- Received : " + cmd + " : " + data);

                        //Continue process depending on OPCode
                        switch (cmd)
                        {
                            // Handlers read their arguments by position, tab[1] being the first
                            // field after the opcode. A frame with too few fields throws
                            // IndexOutOfRangeException before the event is raised.
                            case EventsFromCtiServer.Agent_State:

                                if (Agent_State_Event != null)
                                    Agent_State_Event(tab[1], (AgentState)Enum.Parse(typeof(AgentState), tab[2]));

                                break;


                            case EventsFromCtiServer.Terminated:

                                if (Terminated_Event != null)
                                    Terminated_Event(tab[1]);

                                break;

                            case EventsFromCtiServer.Agent_Informations:

                                if (Agent_Informations_Event != null)
                                    Agent_Informations_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;


                            case EventsFromCtiServer.Incoming_Call:

                                if (Incoming_Call_Event != null)
                                    Incoming_Call_Event(tab[1], tab[2], tab[3]);

                                break;

                            case EventsFromCtiServer.Incoming_Call_With_Data:

                                if (Incoming_Call_With_Data_Event != null)
                                    Incoming_Call_With_Data_Event(tab[1], tab[2], tab[3]);

                                break;

                            case EventsFromCtiServer.Acd_Call_Informations:

                                if (Acd_Call_Informations_Event != null)
                                    Acd_Call_Informations_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;

                            case EventsFromCtiServer.Established_Call:

                                if (Established_Call_Event != null)
                                    Established_Call_Event(tab[1], tab[2], tab[3]);

                                break;

                            case EventsFromCtiServer.Established_Call_With_Data:

                                if (Established_Call_With_Data_Event != null)
                                    Established_Call_With_Data_Event(tab[1], tab[2], tab[3]);

                                break;
                        
                            case EventsFromCtiServer.Automate_Call:

                                // Everything from tab[4] onward is joined back into one string. If
                                // the frame ends with a pipe, Split yields an empty last field, so
                                // the joined text also ends with a pipe, e.g. "d|".
                                if (Automate_Call_Event != null)
                                    Automate_Call_Event(tab[1], tab[2], tab[3], MethodsTools.GetRemainingParams(tab, 4));

                                break;

                            case EventsFromCtiServer.Automate_Preview_Call:

                                if (Automate_Preview_Call_Event != null)
                                    Automate_Preview_Call_Event(tab[1], tab[2], tab[3], MethodsTools.GetRemainingParams(tab, 4));

                                break;


                            case EventsFromCtiServer.Identification_Asked:

                                if (Identification_Asked_Event != null)
                                    Identification_Asked_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;
                        
                            case EventsFromCtiServer.End_Of_Call:

                                if (End_Of_Call_Event != null)
                                    End_Of_Call_Event(tab[1], tab[2], tab[3]);

                                break;
                        
                            case EventsFromCtiServer.Incoming_Script:

                                if (Incoming_Script_Event != null)
                                    Incoming_Script_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;

                            case EventsFromCtiServer.Qualification:

                                if (Qualification_Event != null)
                                    Qualification_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;

                            case EventsFromCtiServer.Recall:

                                if (Recall_Event != null)
                                    Recall_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;

                            case EventsFromCtiServer.Automate_Preview_Result:

                                if (Automate_Preview_Result_Event != null)
                                    Automate_Preview_Result_Event(tab[1], tab[2], tab[3], MethodsTools.GetRemainingParams(tab, 4));

                                break;

                            case EventsFromCtiServer.Manually_Show_Data:

                                if (Manually_Show_Data_Event != null)
                                    Manually_Show_Data_Event(tab[1], tab[2], tab[3], tab[4]);

                                break;

                            case EventsFromCtiServer.Manually_Show_Data_Webcallback:

                                // This event takes five fields, one more than the other show-data
                                // events.
                                if (Manually_Show_Data_Webcallback_Event != null)
                                    Manually_Show_Data_Webcallback_Event(tab[1], tab[2], tab[3], tab[4], tab[5]);

                                break;

                            case EventsFromCtiServer.CSTA_Event:
                                // For CSTA frames, tab[1] is the CSTA sub-opcode, so every handler
                                // in this inner switch reads its arguments from tab[2] onward.
                                CstaEvents opCodeCsta = (CstaEvents)Enum.Parse(typeof(CstaEvents), tab[1]);

                                if (CTIServerDebug_Event != null) CTIServerDebug_Event("- Csta opcode " + opCodeCsta + " : " + data);

                                switch (opCodeCsta)
                                {
                                    case CstaEvents.CSTA_ALERTING:

                                        if (CstaAlerting_Event != null)
                                            CstaAlerting_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;

                                    // CSTA_CALL_CLEAR and CSTA_CLEAR_MCDU both raise
                                    // CstaConnectionClear_Event. CSTA_CLEAR raises
                                    // CstaClearCall_Event with one field fewer.
                                    case CstaEvents.CSTA_CALL_CLEAR:

                                        if (CstaConnectionClear_Event != null)
                                            CstaConnectionClear_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;

                                    case CstaEvents.CSTA_CLEAR:

                                        if (CstaClearCall_Event != null)
                                            CstaClearCall_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_CLEAR_MCDU:

                                        if (CstaConnectionClear_Event != null)
                                            CstaConnectionClear_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;


                                    case CstaEvents.CSTA_CONFERENCE:

                                        if (CstaConference_Event != null)
                                            CstaConference_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;

                                    case CstaEvents.CSTA_DELIVERED:

                                        if (CstaDelivered_Event != null)
                                            CstaDelivered_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_DIVERTED:

                                        if (CstaDiverted_Event != null)
                                            CstaDiverted_Event(tab[2], tab[3], tab[4]);

                                        break;


                                    case CstaEvents.CSTA_ESTABLISHED:

                                        if (CstaEstablished_Event != null)
                                            CstaEstablished_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;

                                    case CstaEvents.CSTA_FAILED:

                                        if (CstaFailed_Event != null)
                                            CstaFailed_Event(tab[2], tab[3]);

                                        break;

                                    case CstaEvents.CSTA_HELD_OTHER:

                                        if (CstaHoldOther_Event != null)
                                            CstaHoldOther_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_HELD_ME:

                                        if (CstaHoldMe_Event != null)
                                            CstaHoldMe_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_INITIATED:

                                        if (CstaServiceInitiated_Event != null)
                                            CstaServiceInitiated_Event(tab[2], tab[3]);

                                        break;

                                    case CstaEvents.CSTA_NETWORK_REACHED:

                                        if (CstaNetworkReached_Event != null)
                                            CstaNetworkReached_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_ORIGINATED:

                                        if (CstaOriginated_Event != null)
                                            CstaOriginated_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_QUEUE:

                                        if (CstaQueue_Event != null)
                                            CstaQueue_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_RECORD:

                                        if (CstaRecord_Event != null)
                                            CstaRecord_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_RETRIEVED:

                                        if (CstaRetrieved_Event != null)
                                            CstaRetrieved_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    case CstaEvents.CSTA_TRANSFERED:

                                        if (CstaTransfered_Event != null)
                                            CstaTransfered_Event(tab[2], tab[3], tab[4], tab[5]);

                                        break;

                                    case CstaEvents.CSTA_TRANSFERED_DATA:

                                        if (TransferedData_Event != null)
                                            TransferedData_Event(tab[2], tab[3], tab[4]);

                                        break;

                                    // Reserved CSTA codes are accepted and dropped without any
                                    // debug message, unlike the default branch.
                                    case CstaEvents.CSTA_RESERVED_19:
                                    case CstaEvents.CSTA_RESERVED_20:
                                    case CstaEvents.CSTA_RESERVED_21:
                                    case CstaEvents.CSTA_RESERVED_22:
                                    case CstaEvents.CSTA_RESERVED_23:
                                    case CstaEvents.CSTA_RESERVED_24:
                                        break;

                                    // Reached by numeric strings that Enum.Parse accepts but that
                                    // match no named CstaEvents member.
                                    default:
                                        if (CTIServerDebug_Event != null) CTIServerDebug_Event("!!! Unknown Csta opcode (" + opCodeCsta + ") : " + data);
                                        break;
                                }

                                break;

                            default:

                                // Enum.Parse also accepts numeric strings not defined in
                                // EventsFromCtiServer, so such opcodes end up here and are only
                                // logged.
                                if (CTIServerDebug_Event != null) CTIServerDebug_Event("--- " + cmd + " : " + data);
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This also catches exceptions thrown by the event handlers themselves, since they
                // run inside the try. Those are reported as unreadable messages too.
                if (CTIServerDebug_Event != null) CTIServerDebug_Event("!!! Unreadable message (" + ex.Message + ") : " + data);
            }
        }



        /// <summary>
        /// Returns true or throws; it never returns false. A non-empty agentNum is registered
        /// before OnConnected is raised.
        /// </summary>
        public bool Connect(string host, int port, string agentNum = "")
        {
            try
            {
                // The frame length field counts characters, so it equals the byte count only when
                // the encoding is single-byte for the characters sent.
                serverLink = new SimpleTCPClient(host, port, Encoding.Default);

                // Handlers are attached before Start, so any DataRead or ClientClosed raised once
                // the link runs already has a handler.
                serverLink.ClientClosed += new EventHandler(this.serverLink_ClientClosed);
                serverLink.DataRead += new DataReadHandler(this.serverLink_DataRead);

                serverLink.Start();

                if (agentNum != "")
                    RegisterAgent(agentNum);

                OnConnected();
            }
            catch (SocketException e)
            {
                // 10048 is the Windows Sockets code for an address already in use. Only that code
                // becomes PortInUseException; other socket errors are rethrown.
                if (e.ErrorCode == 10048)
                {
                    throw new PortInUseException(e);
                }
                else
                    throw e;
            }

            return true;
        }


        /// <summary>
        /// Like every send method below, this returns false only when no link exists. True means
        /// the frame was handed to Send, not that the server acted on it.
        /// </summary>
        public bool RegisterAgent(string agentNum)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.RegisterAgent, agentNum));
                return true;
            }
            else
                return false;
        }


        public bool UnregisterAgent(string agentNum)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.UnregisterAgent, agentNum));
                return true;
            }
            else
                return false;
        }


        public bool RegisterAgentState(string agentNum)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.RegisterAgentState, agentNum));
                return true;
            }
            else
                return false;
        }

        public bool UnregisterAgentState(string agentNum)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.UnregisterAgentState, agentNum));
                return true;
            }
            else
                return false;
        }

        public bool ChangeAgent(string agentNum, string agentPass, string agentPhone)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.ChangeAgent, agentNum, agentPass, agentPhone));
                return true;
            }
            else
                return false;
        }

        public bool ChangeAgentState(commandAgentState cmdState)
        {
            if (serverLink != null)
            {
                // The state is sent as its integer value, not its name.
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.ChangeAgentState, ((int)cmdState).ToString()));
                return true;
            }
            else
                return false;
        }

        public bool AnswerCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.AnswerCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool ClearCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.ClearCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool MakeCall(string phoneNumberToDial)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.MakeCall, phoneNumberToDial));
                return true;
            }
            else
                return false;
        }

        public bool HoldCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.HoldCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool RetrieveCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.RetrieveCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool RedirectCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.RedirectCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool Quit()
        {
            if (serverLink != null)
            {
                // Sends a frame with the opcode only and leaves the link open. The link is stopped
                // when "quit" arrives or the client closes.
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.Quit));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Each value is sent as-is, so a pipe inside a name would become an extra field separator.
        /// </summary>
        public bool SendIdentification(string refCom, string lastName, string firstName, string company)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.SendIdentification, refCom, lastName, firstName, company));
                return true;
            }
            else
                return false;
        }

        public bool TransferCall(string refCom)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.TransferCall, refCom));
                return true;
            }
            else
                return false;
        }

        public bool ConsultCall(string phoneNumberToDial)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.ConsultCall, phoneNumberToDial));
                return true;
            }
            else
                return false;
        }

        public bool TransferData(string data)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.TransferData, data));
                return true;
            }
            else
                return false;
        }

        public bool LogonAutomateCampaign(string campaignId)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.LogonAutomateCampaign, campaignId));
                return true;
            }
            else
                return false;
        }

        public bool LogoutAutomateCampaign()
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.LogoutAutomateCampaign));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The ticket id is sent first, then the acknowledgement, matching the positional field
        /// order.
        /// </summary>
        public bool EndAutomatePreviewCall(string ticketId, string ack)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.EndAutomatePreviewCall, ticketId, ack));
                return true;
            }
            else
                return false;
        }

        public bool EndAutomateCall(string ticketId, string ack)
        {
            if (serverLink != null)
            {
                serverLink.Send(MethodsTools.GetMessageCommand(MethodsToCtiServer.EndAutomateCall, ticketId, ack));
                return true;
            }
            else
                return false;
        }
                
    }
}
