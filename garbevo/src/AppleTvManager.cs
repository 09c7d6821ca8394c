/*
 * Loads the commissioning configuration once, checks that it was made for this processor, and
 * keeps a name-keyed table of Apple TV devices whose addresses are kept current from mDNS
 * announcements. Initialise reads the processor serial, calls LoadConfig, then registers
 * OnAppleTvFound and starts the listener. FindDevice and OnAppleTvFound then work on the same
 * dictionary. Initialise, OnAppleTvFound and FindDevice each hold syncLock while they run, and
 * LoadConfig runs under it when called from Initialise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Sockets;

using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Newtonsoft.Json;

using Zenvatix.SimplSharp.MediaRemote.Serialisation;

namespace garbevo
{
  static class AppleTvManager
  {
    private const string AtvConfigFileName = @"\NVRAM\Zenvatix\atvconfig.json";

    private static string systemGuid;
    private static string processorSerial;
    /// <summary>
    /// LoadConfig decodes this from the config's hex string, and GetPrivateKey returns this array
    /// itself, not a copy.
    /// </summary>
    private static byte[] privateKey;
    private static bool initialised = false;

    /// <summary>
    /// Keyed by the lower-cased device name, so lookups and mDNS matches ignore case. Each
    /// LoadConfig call replaces it with a new dictionary.
    /// </summary>
    private static Dictionary<string, AppleTvDevice> devices;
    private static CCriticalSection syncLock = new CCriticalSection();
    private static CCriticalSection secondaryLock = new CCriticalSection();
    public static string GetProcessorSerial() { return processorSerial; }

    public static string GetSystemGuid() { return systemGuid; }

    public static byte[] GetPrivateKey() { return privateKey; }
    public static void Initialise()
    {
      try
      {
        syncLock.Enter();

        if(!initialised)
        {
          // This value is kept if the console command fails or its reply does not match the
          // pattern below.
          processorSerial = "NEWSERIAL!";
          try
          {
            var response = string.Empty;

            if(CrestronConsole.SendControlSystemCommand("ver", ref response))
            {
              // Captures the text between the last '#' and the closing ']' of a bracketed part;
              // for example, a reply containing '[v1.2 #ABC123]' yields 'ABC123'.
              Regex regex = new Regex(@".+?\[.+#(.+?)\]");
              var match = regex.Match(response);
              if(match.Success)
              {
                processorSerial = match.Groups[1].Value;
              }
            }
          }
          catch(Exception ex)
          {
            ErrorLog.Warn("AppleTvCore: Cannot determine processor serial - using MAC address: {0}", ex.Message);
          }
          // The listener is started and initialised is set even if LoadConfig reports a mismatch,
          // because IsLoaded only records the result. When the file is missing, initialised stays
          // false, so a later call tries again.
          if(File.Exists(AtvConfigFileName))
          {
            IsLoaded = LoadConfig(AtvConfigFileName);
            MdnsListener.AddAppleTvFoundHandler(new EventHandler<AppleTvEventArgs>(OnAppleTvFound));
            MdnsListener.Start();
            initialised = true;
          }
          else
          {
            ErrorLog.Error("The 'atvconfig.json' file does not exist! Please download and run the Zenvatix Commissioning Tool.");
          }
        }
      }
      catch(Exception ex)
      {
        ErrorLog.Error(string.Concat("The AppleTV handler could not be initialised: ", ex.Message));
      }
      finally
      {
        syncLock.Leave();
      }
    }
    public static bool IsLoaded;
    /// <summary>
    /// Returns false when the file is missing. Otherwise it loads the GUID, key and devices even
    /// when a check fails, so a false result can still leave usable state behind.
    /// </summary>
    public static bool LoadConfig(string fileName)
    {
      var valid = true;

      if(!File.Exists(fileName))
      {
        ErrorLog.Error("AppleTvCore: Config file not found '{0}'", fileName);
        return false;
      }

      AppleTvDevice device;

      AppleTvCommissioningToolConfig config;
      using(var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        using(var reader = new StreamReader(stream, Encoding.UTF8))
        {
          var json = reader.ReadToEnd();
          config = JsonConvert.DeserializeObject<AppleTvCommissioningToolConfig>(json);
        }
      }

      // With no MAC in the config, the processor serial is compared with the config's
      // touch-settable ID, ignoring case.
      if(string.IsNullOrEmpty(config.ControlSystemMacAddress))
      {
        // serial comparison
        ErrorLog.Notice("AppleTvCore: Processor TSID '{0}'", processorSerial.ToUpper());
        ErrorLog.Notice("AppleTvCore:    Config TSID '{0}'", config.ControlSystemTouchSettableId.ToUpper());
        if(processorSerial.ToUpper() != config.ControlSystemTouchSettableId.ToUpper())
        {
          valid = false;
          ErrorLog.Error("AppleTvCore: The config file does not match the processor.");
        }
      }
      else
      {
        // MAC address comparison
        var mac = string.Empty;
        try
        {
          // The adapter 0 MAC is lower-cased and stripped of '.', '-' and ':', so
          // '00.10.7F.AB.CD.EF' becomes '00107fabcdef'. The config value is compared as stored, so
          // it must already be in that form.
          mac = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, 0);
          mac = mac.ToLower();
          mac = mac.Replace(".", string.Empty);
          mac = mac.Replace("-", string.Empty);
          mac = mac.Replace(":", string.Empty);

          ErrorLog.Notice("AppleTvCore: Processor MAC '{0}'", mac);
          ErrorLog.Notice("AppleTvCore:    Config MAC '{0}'", config.ControlSystemMacAddress);
          if(mac != config.ControlSystemMacAddress)
          {
            valid = false;
            ErrorLog.Error("AppleTvCore: The config file does not match the processor.");
          }
        }
        catch(Exception ex)
        {
          ErrorLog.Warn("MediaRemoteClient: Unable to resolve processor MAC address: {0}", ex.Message);
          valid = false;
        }
      }

      systemGuid = config.ControlSystemGuid;
      privateKey = HexCodec.FromHex(config.ControlSystemPrivateKey);

      if(string.IsNullOrEmpty(systemGuid) || privateKey == null || privateKey.Length == 0)
      {
        valid = false;
        ErrorLog.Error("AppleTvCore: The config file does not contain necessary information.");
      }

      devices = new Dictionary<string, AppleTvDevice>();
      foreach(var entry in config.Devices)
      {
        device = new AppleTvDevice();

        device.DeviceName = entry.Name;
        device.UniqueId = entry.AtvUniqueIdentifier;
        device.PairingId = entry.AtvPairingIdentifier;
        device.PublicKey = HexCodec.FromHex(entry.AtvPublicKey);
        device.LicenceKey = entry.LicenceKey;

        // Names differing only in case count as duplicates; the first entry is kept and the result
        // is marked invalid.
        if(devices.ContainsKey(entry.Name.ToLower()))
        {
          // duplicate name defined - this is an error
          valid = false;
          ErrorLog.Error("AppleTvCore: The config file contains duplicate Apple TV defintions - only the first will be used.");
        }
        else
        {
          devices.Add(entry.Name.ToLower(), device);
        }
      }

      return valid;
    }

    private static void OnAppleTvFound(object sender, AppleTvEventArgs args)
    {
      try
      {
        syncLock.Enter();

        var key = args.Name.ToLower();
        if(devices.ContainsKey(key))
        {
          if(!args.Address.Equals(devices[key].Address) || (args.Port != devices[key].Port && args.Port != 0))
          {
            devices[key].Address = args.Address;
            devices[key].Port = args.Port;

            ErrorLog.Notice("AppleTvCore: Apple TV '{0}' is advertising an address of '{1}:{2}'", args.Name, args.Address, args.Port);

            // The handler is copied to a local before the null check and runs while syncLock is
            // still held.
            var handler = devices[key].AddressChanged;
            if(handler != null)
            {
              handler(args.Address, args.Port);
            }
          }
        }
      }
      finally
      {
        syncLock.Leave();
      }
    }

    /// <summary>
    /// Matches the name case-insensitively and returns the shared record, or null when no device
    /// has that name.
    /// </summary>
    public static AppleTvDevice FindDevice(string name)
    {
      try
      {
        syncLock.Enter();
        
        var key = name.ToLower();
        if(devices.ContainsKey(key))
        {
          return devices[key];
        }
        return null;
      }
      finally
      {
        syncLock.Leave();
      }
    }
  }
}
