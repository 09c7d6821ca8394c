using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronSockets;
using System.Runtime.CompilerServices;

namespace garbevo
{
    internal static class MdnsListener
    {
        /// <summary>
        /// Serialises Start, SendQuery and the poll timer's send; the receive callback and handler
        /// registration do not take it.
        /// </summary>
        private static CCriticalSection criticalSection = new CCriticalSection();

        public static bool LoggingEnabled = false;

        /// <summary>
        /// Set only after the receive is armed and the timer is created, so a failed Start leaves
        /// it false and a later call runs setup again.
        /// </summary>
        private static bool started = false;

        /// <summary>
        /// OnDataReceived reads this multicast delegate; only the two synchronized methods below
        /// change it.
        /// </summary>
        private static EventHandler<AppleTvEventArgs> appleTvFound;

        private static UDPServer server;

        private static CTimer pollTimer;

        /// <summary>
        /// Encoded once in Start and resent unchanged by every poll and every manual query.
        /// </summary>
        private static byte[] queryPacket;

        /// <summary>
        /// Filled in Start before BuildQuery runs, because BuildQuery copies all six bytes into the
        /// query's option.
        /// </summary>
        private static byte[] macAddress;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void AddAppleTvFoundHandler(EventHandler<AppleTvEventArgs> handler)
        {
            appleTvFound += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveAppleTvFoundHandler(EventHandler<AppleTvEventArgs> handler)
        {
            appleTvFound -= handler;
        }

        /// <summary>
        /// After a successful start, further calls do nothing. Every failure, including the socket
        /// exceptions thrown inside, reaches the caller as an ApplicationException, and the finally
        /// block still releases the critical section.
        /// </summary>
        public static void Start()
        {
            try
            {
                criticalSection.Enter();
                if (!started)
                {
                    var adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
                    var macText = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, adapterId);
                    Log("MdnsListener: Adapter MAC [{0}]", new object[]
                    {
                        macText
                    });
                    // Each colon-separated hex part becomes one byte, so "7f" gives 127. Fewer
                    // than six parts leave trailing zeros, and more than six overrun the array and
                    // abort Start.
                    macAddress = new byte[6];
                    var index = 0;
                    foreach (var part in macText.Split(':'))
                    {
                        macAddress[index++] = Convert.ToByte(part, 16);
                    }

                    // Must come after the MAC parse, because BuildQuery reads macAddress.
                    var packet = BuildQuery(new[] { "_mediaremotetv._tcp.local" });
                    queryPacket = packet.Encode();
                    Log("MdnsListener: Initialising...");

                    try
                    {
                        server = new UDPServer("224.0.0.251", 5353, 4096, EthernetAdapterType.EthernetLANAdapter);
                        server.EnableUDPServer();
                    }
                    catch (Exception ex)
                    {
                        throw new SocketException("MdnsListener: Unable to create Apple MDNS Listener - " + ex.Message);
                    }
                    // Polling starts only on an OK or pending result; after that, the callback
                    // re-arms itself after each datagram.
                    var socketErrorCodes = server.ReceiveDataAsync(OnDataReceived);
                    switch (socketErrorCodes)
                    {
                        case SocketErrorCodes.SOCKET_OK:
                        case SocketErrorCodes.SOCKET_OPERATION_PENDING:
                            Log("MdnsListener: Asynchronous socket receive is ready - starting Bonjour polling");
                            // The first poll fires after 5000 ms, then every 60000 ms.
                            pollTimer = new CTimer(OnPollTimer, null, 5000L, 60000L);
                            started = true;
                            break;
                        default:
                            throw new SocketException("MdnsListener: Unable to continue with Apple MDNS Listener - " + socketErrorCodes);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Apple MdnsListener: CriticalSection early termination - {0}", ex.Message));
            }
            finally
            {
                criticalSection.Leave();
            }
        }

        private static void Log(string message)
        {
            if (LoggingEnabled)
            {
                ErrorLog.Notice(message);
            }
        }

        private static void Log(string format, object[] args)
        {
            if (LoggingEnabled)
            {
                ErrorLog.Notice(format, args);
            }
        }

        public static void SendQuery()
        {
            try
            {
                criticalSection.Enter();
                // Needs a completed Start; before that, server and queryPacket are null and the
                // failure is rethrown as an ApplicationException.
                server.SendData(queryPacket, queryPacket.Length, "224.0.0.251", 5353);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Apple Manual Bonjour Request: CriticalSection early termination - {0}", ex.Message));
            }
            finally
            {
                criticalSection.Leave();
            }
        }

        private static void OnPollTimer(object state)
        {
            try
            {
                criticalSection.Enter();
                server.SendData(queryPacket, queryPacket.Length, "224.0.0.251", 5353);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Apple MdnsSender: CriticalSection early termination - {0}", ex.Message));
            }
            finally
            {
                criticalSection.Leave();
            }
        }

        /// <summary>
        /// The last line arms the next receive, so listening continues after every packet,
        /// including zero-length and undecodable ones.
        /// </summary>
        private static void OnDataReceived(UDPServer udpServer, int length)
        {
            if (length > 0)
            {
                Log("MdnsListener: Bonjour response received from [{0}]", new object[]
                {
                    udpServer.IPAddressLastMessageReceivedFrom
                });
                var packet = new MdnsPacket();
                if (packet.Decode(udpServer.IncomingDataBuffer, (ushort)length))
                {
                    var args = new AppleTvEventArgs();
                    // The sender's address is the fallback when no A record for the service target
                    // is found.
                    args.Address = IPAddress.Parse(udpServer.IPAddressLastMessageReceivedFrom);
                    var targets = packet.GetPointerTargets("_mediaremotetv._tcp.local");
                    if (targets.Count > 0)
                    {
                        // Only the first pointer target is used, and its full instance name keys
                        // the text, address and port lookups.
                        var attributes = packet.GetTextAttributes(targets[0]);
                        var address = packet.GetAddress(targets[0]);
                        var port = packet.GetPort(targets[0]);
                        if (address != null)
                        {
                            args.Address = address;
                        }
                        args.Port = port;
                        if (attributes != null)
                        {
                            if (attributes.ContainsKey("Name"))
                            {
                                args.Name = attributes["Name"];
                            }
                            else
                            {
                                args.Name = "Name Missing!";
                            }
                        }
                        else
                        {
                            args.Name = "No Text!";
                        }
                        Log("MdnsListener: Apple TV '{0}' is reporting an address of '{1}:{2}'", new object[]
                        {
                            args.Name,
                            args.Address.ToString(),
                            args.Port
                        });
                        // Copying to a local means a concurrent removal cannot null the delegate
                        // between the check and the call; handlers receive a null sender.
                        var handler = appleTvFound;
                        if (handler != null)
                        {
                            handler(null, args);
                        }
                    }
                    else
                    {
                        Log("MdnsListener: Announcement from '{0}', but no Apple TV information", new object[]
                        {
                            udpServer.IPAddressLastMessageReceivedFrom
                        });
                    }
                }
                else
                {
                    Log("MdnsListener: Packet decode failed from '{0}'", new object[]
                    {
                        udpServer.IPAddressLastMessageReceivedFrom
                    });
                }
            }
            else
            {
                Log("MdnsListener: Zero byte callback - this isn't good");
            }
            server.ReceiveDataAsync(OnDataReceived);
        }

        /// <summary>
        /// Each service becomes a question, and one OPT record carrying an 8-byte option with code
        /// 4 is added; Start must fill macAddress first or the copy fails.
        /// </summary>
        internal static MdnsPacket BuildQuery(string[] services)
        {
            var packet = new MdnsPacket();
            foreach (var service in services)
            {
                packet.Questions.Add(new DnsRecord(MdnsPacket.EncodeName(service)));
            }
            var ownerData = new byte[8];
            ownerData[0] = 0;
            ownerData[1] = 124;
            Array.Copy(macAddress, 0, ownerData, 2, 6);
            var opt = new OptRecord(null);
            opt.Options.Add(new OptOption(4, ownerData));
            packet.AdditionalRecords.Add(opt);
            return packet;
        }
    }
}
