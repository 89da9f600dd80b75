namespace TalleNor.Net
{
    /// <summary>
    /// Signature for handlers that receive text read by a SimpleTCPClient.
    /// </summary>
    public delegate void DataReadHandler(SimpleTCPClient client, string data);
}
