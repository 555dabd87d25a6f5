// Stand-in for the host program's MIB browser: translates numeric OIDs into names from a small table of
// the standard MIB-II tree instead of loading MIB files.
using System.Collections.Generic;
using System.Text;

namespace AutoMate.Triggers.Stock
{
    public class MibBrowserSingleton
    {
        /// <summary>Name of the last part of each known numeric OID prefix.</summary>
        private static readonly Dictionary<string, string> KnownNames = new Dictionary<string, string>
        {
            { "0", "ccitt" }, { "1", "iso" }, { "2", "joint-iso-ccitt" },
            { "1.3", "org" }, { "1.3.6", "dod" }, { "1.3.6.1", "internet" },
            { "1.3.6.1.1", "directory" }, { "1.3.6.1.2", "mgmt" }, { "1.3.6.1.3", "experimental" },
            { "1.3.6.1.4", "private" }, { "1.3.6.1.5", "security" }, { "1.3.6.1.6", "snmpV2" },
            { "1.3.6.1.2.1", "mib-2" }, { "1.3.6.1.4.1", "enterprises" },
            { "1.3.6.1.2.1.1", "system" }, { "1.3.6.1.2.1.2", "interfaces" }, { "1.3.6.1.2.1.3", "at" },
            { "1.3.6.1.2.1.4", "ip" }, { "1.3.6.1.2.1.5", "icmp" }, { "1.3.6.1.2.1.6", "tcp" },
            { "1.3.6.1.2.1.7", "udp" }, { "1.3.6.1.2.1.8", "egp" }, { "1.3.6.1.2.1.10", "transmission" },
            { "1.3.6.1.2.1.11", "snmp" },
            { "1.3.6.1.2.1.1.1", "sysDescr" }, { "1.3.6.1.2.1.1.2", "sysObjectID" }, { "1.3.6.1.2.1.1.3", "sysUpTime" },
            { "1.3.6.1.2.1.1.4", "sysContact" }, { "1.3.6.1.2.1.1.5", "sysName" }, { "1.3.6.1.2.1.1.6", "sysLocation" },
            { "1.3.6.1.2.1.1.7", "sysServices" }
        };

        public static MibBrowserSingleton Instance { get; } = new MibBrowserSingleton();

        private MibBrowserSingleton()
        {
        }

        /// <summary>
        /// Names the parts of the OID while its prefix is known and keeps the rest numeric:
        /// "1.3.6.1.2.1.1.5.0" gives "iso.org.dod.internet.mgmt.mib-2.system.sysName.0". An OID whose
        /// first part is unknown is returned exactly as given.
        /// </summary>
        public string GetOIDStringNotation(string oid)
        {
            if (string.IsNullOrWhiteSpace(oid))
                return oid;

            string[] parts = oid.Trim().TrimStart('.').Split('.');
            var result = new StringBuilder();
            string prefix = null;
            bool known = true;

            foreach (string part in parts)
            {
                prefix = prefix == null ? part : prefix + "." + part;
                string name = null;
                known = known && KnownNames.TryGetValue(prefix, out name);

                if (!known && result.Length == 0)
                    return oid;

                if (result.Length > 0)
                    result.Append('.');
                result.Append(known ? name : part);
            }

            return result.ToString();
        }
    }
}
