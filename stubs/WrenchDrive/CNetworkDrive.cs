using System;

// Stands in for WrenchDrive.CNetworkDrive, the suite's wrapper around the Windows call that maps a network share to a
// drive letter. Mapping drives is a Windows operation: this stand-in answers as a machine that cannot map drives.
namespace WrenchDrive
{
    public class CNetworkDrive
    {
        public string LocalDrive { get; set; }
        public string ShareName { get; set; }
        public bool Persistent { get; set; }

        /// <summary>Maps ShareName to LocalDrive: not possible on this machine, so it fails as the Windows call does.</summary>
        public void MapDrive()
        {
            throw new PlatformNotSupportedException("The network drive " + LocalDrive + " cannot be mapped to " + ShareName + ": this machine cannot map network drives.");
        }
    }
}
