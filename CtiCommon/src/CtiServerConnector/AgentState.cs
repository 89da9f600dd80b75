/*
 * Defines the agent states and the numbered commands that change them.
 */
namespace CtiServerConnector
{
    /// <summary>
    /// Members take implicit values from 0 to 11, so reordering them changes their numbers.
    /// </summary>
    public enum AgentState
    {
        Unavailable,
        Available,
        Busy,
        Disconnected,
        WrapUp,
        ReceivingCall,
        OnAcdCall,
        PersonalPause,
        WorkingPause,
        ReservedForAutomate,
        OnAutomateCall,
        AutomateWrapUp
    }
    public enum commandAgentState
    {
        Connect = 1,
        Disconnect = 2,
        PersonnalPause = 3,
        EndPersonnalPause = 4,
        AdministrativePause = 5,
        EndAdministrativePause = 6
    }
}
