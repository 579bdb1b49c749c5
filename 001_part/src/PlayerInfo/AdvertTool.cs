using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

/// <summary>
/// The ad activation's arguments: the device's ids, address, network and model, and the ad
/// channel and ad id the game was installed from (empty when it came from none). Read from the
/// device on first use.
/// </summary>
public static class AdvertTool
{
    public class Args
    {
        public string Mac = "";
        public string Idfa = "";
        public string AdChannel = "";
        public string AdId = "";
        public string Ip = "";
        public string Net = "";
        public string Model = "";
    }

    private static Args _activateArgs;

    public static Args ActivateArgs
    {
        get
        {
            if (_activateArgs == null)
            {
                _activateArgs = ReadDevice();
            }
            return _activateArgs;
        }
    }

    /// <summary>The first network interface that is up and not the loopback one gives the MAC, the address and the network type.</summary>
    private static Args ReadDevice()
    {
        var args = new Args();
        args.Model = RuntimeInformation.OSDescription;
        var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        if (nic == null)
        {
            return args;
        }
        args.Mac = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        args.Net = nic.NetworkInterfaceType.ToString();
        var ip = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
        if (ip != null)
        {
            args.Ip = ip.Address.ToString();
        }
        return args;
    }
}
