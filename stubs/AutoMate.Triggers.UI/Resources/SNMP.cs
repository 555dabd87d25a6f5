// Stand-in for the host program's resource strings of the SNMP trigger.
namespace AutoMate.Resources.Triggers.SNMP
{
    /// <summary>Text shown by the SNMP trigger editor.</summary>
    public static class R
    {
        public const string ErrorSNMPMissingIP = "Enter a valid IP address.";
        public const string ErrorSNMPMissingCommunity = "Enter the community name.";
        public const string ErrorSNMPMissingSpecificOID = "Enter the enterprise OID.";
        public const string ErrorSNMPMissingTrapCode = "Enter the specific trap code.";
        public const string SpcifyUser = "Enter a user name for each credential.";
        public const string SpecifyAuthPass = "Enter an authentication password for each credential.";
        public const string SpecifyPrPass = "Enter a privacy password for each credential that uses encryption.";
    }
}
