using System.Collections.Generic;

namespace Zenvatix.SimplSharp.MediaRemote.Serialisation
{
    /// <summary>
    /// The commissioning tool's atvconfig.json: the processor it was made for, the controller's
    /// identity and one entry per Apple TV. Keys are hex strings.
    /// </summary>
    public class AppleTvCommissioningToolConfig
    {
        public string ControlSystemMacAddress { get; set; }

        public string ControlSystemTouchSettableId { get; set; }

        public string ControlSystemGuid { get; set; }

        /// <summary>The controller's Ed25519 seed.</summary>
        public string ControlSystemPrivateKey { get; set; }

        public List<AppleTvEntry> Devices { get; set; }

        public class AppleTvEntry
        {
            public string Name { get; set; }

            public string AtvUniqueIdentifier { get; set; }

            public string AtvPairingIdentifier { get; set; }

            /// <summary>The Apple TV's Ed25519 public key.</summary>
            public string AtvPublicKey { get; set; }

            public string LicenceKey { get; set; }
        }
    }
}
