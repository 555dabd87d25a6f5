// Stand-in for the host program's SNMP trigger binder and its SNMP types (namespaces
// AutoMate.Triggers.Stock.Binders and AutoMate.Triggers.Stock.Binders.SNMP).
using System.Collections.ObjectModel;

using AutoMate.Triggers.Stock.Binders.SNMP;

namespace AutoMate.Triggers.Stock.Binders
{
    public class SNMPBinder : NotifyingObject, IBinder
    {
        public SNMPAgent SNMPAgent { get; set => SetProperty(ref field, value); }
        public string IPStart { get; set => SetProperty(ref field, value); }
        public string IPEnd { get; set => SetProperty(ref field, value); }
        public SNMPCommunity SNMPCommunity { get; set => SetProperty(ref field, value); }
        public string Community { get; set => SetProperty(ref field, value); }
        public SNMPEnterpriseOID SNMPEnterpriseOID { get; set => SetProperty(ref field, value); }
        public string Enterprise { get; set => SetProperty(ref field, value); }
        public SNMPTrapType TrapType { get; set => SetProperty(ref field, value); }
        public SNMPCode SNMPCode { get; set => SetProperty(ref field, value); }
        public string SpecificType { get; set => SetProperty(ref field, value); }

        /// <summary>SNMPv3 users whose traps are accepted; the editor's grid adds and removes rows.</summary>
        public ObservableCollection<SNMPCredentialBinding> CredentialBindings { get; set => SetProperty(ref field, value); }
            = new ObservableCollection<SNMPCredentialBinding>();
    }
}

namespace AutoMate.Triggers.Stock.Binders.SNMP
{
    public enum SNMPAgent { Any, Range }

    public enum SNMPCommunity { Any, Specific }

    public enum SNMPEnterpriseOID { Any, Specific }

    public enum SNMPTrapType { Any, ColdStart, WarmStart, LinkDown, LinkUp, AuthenticationFailure, EgpNeighborLoss, EnterpriseSpecific }

    public enum SNMPCode { Any, Specific }

    public enum EncryptionTypes { None, DES, AES }

    public enum AuthenticationTypes { MD5, SHA }

    /// <summary>One SNMPv3 user with its authentication and privacy settings.</summary>
    public class SNMPCredentialBinding : NotifyingObject
    {
        public string User { get; set => SetProperty(ref field, value); }
        public string AuthenticationPassword { get; set => SetProperty(ref field, value); }
        public string PrivacyPassword { get; set => SetProperty(ref field, value); }
        public AuthenticationTypes AuthenticationAlgorithm { get; set => SetProperty(ref field, value); }
        public EncryptionTypes EncryptionAlgorithm { get; set => SetProperty(ref field, value); }
    }
}
