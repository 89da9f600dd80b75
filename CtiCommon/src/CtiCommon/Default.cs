/*
 * Holds the default port numbers for the two connections to the CTI server.
 */
namespace CtiCommon
{
    public class Default
    {
        public const int PCB_TO_CTI_PORT = 4241;
        public const int CRM_TO_CTI_PORT = 5110;
    }
}
