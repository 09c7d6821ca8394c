namespace garbevo
{
	using Crestron.SimplSharp;
	using Crestron.SimplSharp.Cryptography;
	using Crestron.SimplSharp.CrestronSockets;
	using System;
	using System.Collections.Generic;
	using System.Text;
	
    /// <summary>
    /// Represents a TCP client for an Apple TV MediaRemote connection.
    /// This object manages the pairing verification and all communications with the Apple TV.
    /// It extracts now-playing, playback position and keyboard state from the messages the Apple TV sends.
    /// </summary>
	internal sealed class MediaRemoteClient : IDisposable
	{
        // The connection object that handles all communication with the AppleTV
		private TCPClient client;

        // True if the connection should be kept open (ie. we attempt to open the connection again in the background)
		private bool shouldConnect;

        // The current authentication attempts we've made
		private int verifyAttempts;

        // The ip address we should attempt to communicate with
		private IPAddress address;

        // The port address we should attempt to communicate with
		private ushort port;
		
        // The array used for consuming partial packets from the Apple TV
		private byte[] receiveBuffer = new byte[10010];
		
        // The amount of data stored in this buffer
		private int receivedCount = 0;
		
        // The message receipt mode we are in
		private ParseMode parseMode;
		
        // The bytes outstanding any oversized message encountered
		private int bytesToSkip = 0;
		
        // The lock object for the connection (so only one thread at a time can connect/disconnect this socket)
		private CCriticalSection connectLock = new CCriticalSection();
        
        // A timer which, when expired, advances the playback position (every second)
        private CTimer positionTimer;

        // A timer which, when expired, ends the trial mode.
        private CTimer trialTimer;

        // FALSE when the trial mode has expired and the object will no longer function.
		private bool isActive;

        // A timer which, when expired, reconnects the socket if it has dropped
        private CTimer reconnectTimer;

        // A timer which, when expired, will poll the touch surface!
        private CTimer touchPollTimer;

        private int sendCounter, receiveCounter;
		private double duration, elapsedTime;
		
		private string nodeName, pairingId, remoteIdentifier, remoteDeviceUid, atvPairingId;

        /// <summary>
        /// A readable description of the current connection status
        /// </summary>
        public string statusMessage = string.Empty;
		
		private byte[] seed, atvPublicKey;

		private bool keyboardActive;
		
        /// <summary>
        /// Called whenever the socket state changes (happens when you connect, disconnect nicely, are remote disconnected etc.)
        /// </summary>
		public SocketStatusHandler StatusChanged;

        /// <summary>
        /// The status of the last message received before encryption was established
        /// </summary>
        public DeviceMessage.MessageStatus remoteStatus;

        // The registered event handlers
		private NotifyHandler connectedHandler, nowPlayingHandler, capabilitiesHandler, hidUpdateHandler, keyboardUpdateHandler;
		
        // The current pairing state of the connection
        private PairingState pairingState;

        // True while the position timer is running
        private bool positionTimerRunning;

        private string title, artist, album, radioStationName, keyboardText, bundleId, playerId;

        // The current playback state
        private PlaybackUpdate.PlaybackState playbackState;

        private string artworkUrl;

		private ulong? timestamp;

		private NowPlayingInfo.KeyboardStatus mediaType;

		private byte[] readKey, writeKey, privateKey, publicKey, remotePublicKey, verifyKey, sharedSecret;

        // The buffer used to assemble outgoing messages
		private byte[] sendBuffer = new byte[1250];

		private bool encrypted, longPressed, moved;

        // The touch device reported by the AppleTV (0 if the AppleTV does not support touch)
        private ushort touchDeviceId = 0;

		private int pollTicks, sampleIndex, touchStartX, touchStartY, lastAverageX, lastAverageY;
		private int[] samplesX = new int[20];
		private int[] samplesY = new int[20];
		private ushort touchX, touchY;
		
		private TouchEvent.TouchPhase touchPhase;
		
		private bool keyboardUpdates = true;
		
		private int activeZone;

        // The feature flags sent in the event subscription stream
		private bool artworkUpdates, nowPlayingUpdates, volumeUpdates;
		
        // List of available remote control functions from the TV
		private List<ControlMessage.KeyCode> supportedCommands;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaRemoteClient"/> class.
        /// </summary>
        /// <param name="pairingId">The controller's pairing identifier.</param>
        /// <param name="seed">The controller's Ed25519 private key seed.</param>
        /// <param name="atvPairingId">The Apple TV's pairing identifier.</param>
        /// <param name="atvPublicKey">The Apple TV's long-term public key.</param>
        /// <param name="license">The license.</param>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="author">The author.</param>
        /// <param name="subscribe">if set to <c>true</c>, subscribes to artwork and now-playing updates.</param>
        public MediaRemoteClient(string pairingId, byte[] seed, string atvPairingId, byte[] atvPublicKey, string license, string nodeName, string author, bool subscribe)
        {
            this.nodeName = nodeName;
            
            this.artworkUpdates = subscribe;
            
            this.nowPlayingUpdates = subscribe;
            
            this.pairingId = pairingId;
            
            this.seed = seed;
            
            this.atvPairingId = atvPairingId;
            
            this.atvPublicKey = atvPublicKey;

            this.isActive = true;            
            if (!LicenceVerifier.VerifyLicence(license, nodeName, author))
            {
                ErrorLog.Notice("MediaRemoteClient: Trial mode will end in an hour.");
                this.StartTrialTimer();
            }

            this.InitPositionTimer();
            
            this.StartReconnectTimer();

            this.InitTouchTimer();
        }

        /// <summary>
        /// Inits the position timer.
        /// </summary>
        private void InitPositionTimer()
        {                                    
            // The timer is created and then stopped at once, so StartPositionTimer can restart it
            // with Reset.
            this.positionTimer = new CTimer(this.OnPositionTick, null, 1000, 1000);
            this.positionTimer.Stop();
        }

        /// <summary>
        /// Cleans up the position timer.
        /// </summary>
        private void CleanUpPositionTimer()
        {
            if (this.positionTimer != null)
            {
                this.positionTimer.Stop();
                this.positionTimer.Dispose();
                this.positionTimer = null;
            }
        }

		/// <summary>
		/// These locks are static and shared by every instance of the class.
		/// </summary>
		private static CCriticalSection touchLock = new CCriticalSection();
		private static CCriticalSection sendLock = new CCriticalSection();
		
        /// <summary>
        /// Restarts the position timer
        /// </summary>
		private void StartPositionTimer()
        {
            // This flag tracks the timer's state because UpdatePositionTimer can run again for
            // every update.
            this.positionTimerRunning = true;
            if (this.positionTimer != null)
            {
                this.positionTimer.Reset();
            }
        }

        /// <summary>
        /// Stops the position timer.
        /// </summary>
		public void StopPositionTimer()
        {
            this.positionTimerRunning = false;
            if (this.positionTimer != null)
            {
                this.positionTimer.Stop();
            }
        }

        /// <summary>
        /// Called when the timer expires - this is normally every second
        /// </summary>
        /// <param name="userSpecific">The user specific.</param>
        private void OnPositionTick(object userSpecific)
        {
            // Each tick raises the elapsed time by one second, capped at the duration, and then notifies
            // observers.
            if (this.GetElapsedTime() >= this.GetDuration())
            {
                this.SetElapsedTime(this.GetDuration());
            }
            else
            {
                this.SetElapsedTime(this.GetElapsedTime() + 1);
            }
            
            this.RaiseNowPlaying();
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public bool IsTrialActive()
        {
            return this.isActive;
        }
        
        /// <summary>
        /// Settings the expiry timer going
        /// </summary>
        private void StartTrialTimer()
        {
            // One-shot timer of 3600000 ms, which is one hour. After it fires, isActive blocks all
            // sends and touch handling.
            this.trialTimer = new CTimer(this.OnTrialExpired, 3600000);
        }

        /// <summary>
        /// Handles the Event of the CTimer control.
        /// </summary>
        /// <param name="userSpecific">The user specific.</param>
        private void OnTrialExpired(object userSpecific) 
        {
            ErrorLog.Notice("MediaRemoteClient: Trial mode has ended.");
            this.isActive = false;
            this.StopTrialTimer();
        }

        /// <summary>
        /// Destroys the expiry timer.
        /// </summary>
        private void StopTrialTimer()
        {
            if (this.trialTimer != null)
            {
                this.trialTimer.Stop();
                this.trialTimer.Dispose();
                this.trialTimer = null;
            }
        }

        /// <summary>
        /// Starts the overall connection timer
        /// </summary>
        private void StartReconnectTimer()
        {
            // Runs every 10 s and reconnects only when the socket is down and a connection is
            // wanted.
            this.reconnectTimer = new CTimer(this.OnReconnectTick, null, 10000, 10000);
        }

        /// <summary>
        /// Destroys the overall connection timer
        /// </summary>
        private void StopReconnectTimer()
        {
            if (this.reconnectTimer != null)
            {
                this.reconnectTimer.Stop();
                this.reconnectTimer.Dispose();
                this.reconnectTimer = null;
            }
        }

        private void OnReconnectTick(object userSpecific)
        {
            if (!this.IsSocketConnected() && this.shouldConnect)
            {
                this.Connect(this.address, this.port);
            }
        }

        /// <summary>
        /// Inits the polling timer.
        /// </summary>
        private void InitTouchTimer()
        {
            // Created stopped with a 5 ms period. It runs only between a touch Began and Ended,
            // started by Reset(5, 5).
            this.touchPollTimer = new CTimer(this.OnTouchPoll, null, 5, 5);
            this.touchPollTimer.Stop();
        }

        /// <summary>
        /// Cleans up the polling timer.
        /// </summary>
        private void CleanUpTouchTimer()
        {
            if (this.touchPollTimer != null)
            {
                this.touchPollTimer.Stop();
                this.touchPollTimer.Dispose();
                this.touchPollTimer = null;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            this.StopTrialTimer();
            this.StopReconnectTimer();
            this.CleanUpPositionTimer();
            this.CleanUpTouchTimer();
            this.CleanUpSocket();
        }

        /// <summary>
        /// Connects to the AppleTV with the specified ip addresses / port and starts the verification handshake.
        /// </summary>
        public void Connect(IPAddress ipAddress, ushort portNumber)
        {
            try
            {
                // The connect lock keeps a reconnect from the timer, from a socket status change
                // and from a caller from overlapping.
                this.connectLock.Enter();

                // cleanup the existing socket if required
                this.CleanUpSocket();

                // shouldConnect is set even if the connect fails, so the reconnect timer keeps
                // retrying.
                this.shouldConnect = true;
                
                this.address = ipAddress;
                
                this.port = portNumber;

                var endpoint = new IPEndPoint(this.address, this.port);

                // setup the socket
                this.client = new TCPClient(endpoint, 1250);
                this.client.SocketStatusChange += this.OnSocketStatusChange;

                // start the connection
                var result = client.ConnectToServer();
                if (result == SocketErrorCodes.SOCKET_OK)
                {
                    // if successful, start receiving
                    client.ReceiveDataAsync(this.OnDataReceived, client);

                    // start the handshake
                    this.StartIdentify();
                }
                else
                {
                    this.statusMessage = string.Format("Client connection error {0}", client.ClientStatus);
                    ErrorLog.Error("MediaRemoteClient: failed to connect");
                    this.pairingState = PairingState.Disconnected;
                }
            }
            catch (Exception exception)
            {
                this.statusMessage = string.Format("Client connection error: Check Error Log");
                ErrorLog.Exception("MediaRemoteClient: connection issue " + exception.Message, exception);
            }
            finally
            {
                this.connectLock.Leave();
            }
        }

        /// <summary>
        /// Cleans up socket and releases the object
        /// </summary>
        private void CleanUpSocket()
        {
            if (this.client != null)
            {
                // The socket is disconnected only when connected. Disposing alone handles the
                // other states.
                if (this.client.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
                {
                    this.client.DisconnectFromServer();
                }

                // The handler is removed before disposing. A status change during teardown would
                // otherwise call Connect again through OnSocketStatusChange.
                this.client.SocketStatusChange -= this.OnSocketStatusChange;

                try
                {
                    this.client.Dispose();
                }
                catch (ObjectDisposedException ex)
                {
                    ErrorLog.Error("MediaRemoteClient: CleanUpSocket - " + ex.Message);
                }

                this.client = null;
            }
            
            // Any later frame then goes to the Disconnected branch of ProcessPacket.
            this.pairingState = PairingState.Disconnected; 
        }

        /// <summary>
        /// Handles async status changes
        /// </summary>
        private void OnSocketStatusChange(TCPClient socket, SocketStatus status)
        {
            this.statusMessage = string.Format("Socket status {0}", client.ClientStatus);

            // Any status other than connected triggers an immediate reconnect while shouldConnect
            // is true. The reconnect timer also retries every 10 s.
            if (status != SocketStatus.SOCKET_STATUS_CONNECTED && this.shouldConnect == true)
            {
                this.Connect(this.address, this.port);
            }

            this.RaiseConnected();

            this.RaiseSocketStatus(status);
        }

        /// <summary>
        /// Resets the physical connection (closes connections, reopens etc.) and optionally resets the authentication attempts counter.
        /// </summary>
        public void ResetConnection(bool resetAttempts)
        {
            // Partial data from the old socket is thrown away so the new stream starts at a frame
            // boundary.
            Array.Clear(receiveBuffer, 0, receiveBuffer.Length);
            
            this.receivedCount = 0;

            this.parseMode = ParseMode.Normal;
            this.bytesToSkip = 0;

            this.statusMessage = string.Format("Client connection FULL RESET for '{0}'", nodeName);

            if (resetAttempts == true)
            {
                this.verifyAttempts = 0;
            }
            
            try
            {
                // Reconnecting needs an address and a nonzero port from an earlier Connect call.
                if (address != null && port > 0)
                {
                    // The counters return to zero for the new session.
                    this.sendCounter = 0;

                    this.receiveCounter = 0;
                    
                    this.shouldConnect = true;

                    this.Connect(address, port);
                }
                else
                {
                    this.statusMessage = string.Format("Client connection failed (unknown IP Address) for '{0}'", nodeName);
                    
                    ErrorLog.Warn("MediaRemoteClient: You cannot reset a connection for '{0}' before the IP address has been discovered.", nodeName);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Error("MediaRemoteClient: '{0}' Error disconnecting for connection reset. Error: {1}", nodeName, ex.Message);
            }
        }

        /// <summary>
        /// Raise the status event specific to the overall connection
        /// </summary>
		private void RaiseConnected()
        {
			NotifyHandler handler = this.GetConnectedHandler();
			if (handler != null)
			{
				handler();
			}
		}


        /// <summary>
        /// Raise the status event specific to the socket state
        /// </summary>
		private void RaiseSocketStatus(SocketStatus status)
        {
			var handler = this.StatusChanged;
			if (handler != null)
			{
				handler(status);
			}
		}

        /// <summary>
        /// Handles a notification that a receive event has occurred on the socket
        /// </summary>
		private void OnDataReceived(TCPClient socket, int count, object userObject)
        {
			try
			{
				if (count > 0)
				{
					// do we have capacity?
					if ((receivedCount + count) > receiveBuffer.Length)
					{
						ErrorLog.Error("The MediaRemote working buffer has overflowed! {0}", (receivedCount + count));
						
						throw new BufferOverflowException("The working buffer has overflowed!  This is REALLY bad");
					}

					// copy the data from the last read to the buffer.
                    Array.Copy(socket.IncomingDataBuffer, 0, receiveBuffer, this.receivedCount, count);

					// append the data
					receivedCount += count;
					
					// SplitMessages does all the work, and the loop repeats until no complete
					// frame is left.
					do
					{
					}
					while (SplitMessages());
				}

                // check the status
				if (socket != null)
				{
					if (socket.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
					{
                        // Receiving is re-armed only while connected. Each callback handles a
                        // single read.
                        socket.ReceiveDataAsync(this.OnDataReceived, client);
					}
				}
			}
            catch (Exception ex)
			{
				// immediately throw away the existing connection so it can be recreated
				ErrorLog.Error("MediaRemoteClient: '{0}' Error occurred receiving data. Resetting connection. (Error: {1})", nodeName, ex.Message);
				// Any receive error drops the socket and reconnects without clearing the attempt
				// counter.
				this.ResetConnection(false);
			}
		}

        /// <summary>
        /// Splits messages out from bytes received from a Apple TV (deals with oversized messages too).
        /// </summary>
        /// <returns></returns>
		private bool SplitMessages()
        {
			switch (parseMode)
			{
				case ParseMode.Normal:
					
					// obtain the size and size length
                    int packetSize, frameSize, prefixSize;
					packetSize = (int)FrameDecoder.ReadLengthPrefix(receiveBuffer, 0, out prefixSize);

					// A length prefix cut off by the end of a read waits for the rest, as the bytes
					// after it in the buffer are left over from earlier frames.
					if (prefixSize > receivedCount)
					{
						break;
					}

                    // messages above the block size are a problem
					if (packetSize > 10000)
					{
						parseMode = ParseMode.Oversize;
						
						// discard this message
						bytesToSkip = packetSize - (receivedCount - prefixSize);
						
						// What is already held belongs to the oversized message and is thrown
						// away, so later reads start at offset 0 while skipping.
						receivedCount = 0;
						
						ErrorLog.Warn("MediaRemoteClient: Oversized message encountered (skipping) ({0}/{1})", packetSize, 10000);
					}
                    // if we've got a whole message
					else if (packetSize <= receivedCount - prefixSize)
					{
						frameSize = packetSize + prefixSize;

                        // larger messages are skipped
						if (frameSize <= 1024)
						{
							this.ProcessPacket(receiveBuffer, frameSize, prefixSize);
						}
                        else
						{
							this.receiveCounter++;
						}

                        // shift the buffer to cover the existing message
						if (frameSize < receivedCount)
						{
                            // The source offset packetSize + prefixSize equals
                            // workingMessageSize. The remaining bytes are moved to the front so
                            // the next frame always begins at offset 0, which the size decode at
                            // offset 0 relies on.
                            Array.Copy(receiveBuffer, packetSize + prefixSize, receiveBuffer, 0, receivedCount - frameSize);
							receivedCount -= frameSize;
							// Returning true makes the caller's loop parse again, because more
							// than one frame can arrive in a single read.
							return true;
						}

						receivedCount = 0;
						return false;
					}

					break;

                // discarding an over-size message
				case ParseMode.Oversize:
					// Skipping ends only once the buffer holds every remaining byte of the
					// oversized frame. Any bytes past that point start the next frame.
					if (receivedCount >= bytesToSkip)
					{
						parseMode = ParseMode.Normal;

						// we're done
						this.receiveCounter++;

                        // shift the buffer to cover the existing message
						if (bytesToSkip < receivedCount)
						{
                            Array.Copy(receiveBuffer, bytesToSkip, receiveBuffer, 0, receivedCount - bytesToSkip);
							receivedCount -= bytesToSkip;
							return true;
						}
						
						receivedCount = 0;
						return false;
					}
					
					// The whole buffer belonged to the skipped frame. Only the shortfall is
					// carried into the next read.
					bytesToSkip -= receivedCount;
					receivedCount = 0;
					break;

				default:
					throw new BufferOverflowException("Unhandled message mode.  This should never happen");
			}
		
            // no more messages
			return false;
		}

        /// <summary>
        /// Holds the identifier reported by the Apple TV
        /// </summary>
		public string GetRemoteIdentifier()
        {
			return this.remoteIdentifier;
		}

        /// <summary>
        /// Holds the Apple TV's pairing identifier
        /// </summary>
		public string GetAtvPairingId()
        {
			return this.atvPairingId;
		}

        /// <summary>
        /// Holds the Apple TV's long-term public key, as hex
        /// </summary>
		public string GetPublicKeyHex()
        {
			return BitConverter.ToString(this.atvPublicKey);
		}

        /// <summary>
        /// Holds the event handler for 'communications established'
        /// </summary>
        public NotifyHandler GetConnectedHandler()
        {
            return this.connectedHandler;
        }

        /// <summary>
        /// Sets the event handler for 'communications established'
        /// </summary>
		public void SetConnectedHandler(NotifyHandler handler)
        {
            this.connectedHandler = handler;
        }

        /// <summary>
        /// Holds the event handler for 'now-playing update'
        /// </summary>
        public NotifyHandler GetNowPlayingHandler()
        {
            return this.nowPlayingHandler;
        }

        /// <summary>
        /// Sets the event handler for 'now-playing update'
        /// </summary>
		public void SetNowPlayingHandler(NotifyHandler handler)
        {
            this.nowPlayingHandler = handler;
        }

        /// <summary>
        /// Raises the 'now-playing update' event
        /// </summary>
		private void RaiseNowPlaying()
        {
            NotifyHandler handler = this.GetNowPlayingHandler();
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Holds the event handler for 'supported media controls updated'
        /// </summary>
        public NotifyHandler GetCapabilitiesHandler()
        {
            return this.capabilitiesHandler;
        }

        /// <summary>
        /// Sets the event handler for 'supported media controls updated'
        /// </summary>
		public void SetCapabilitiesHandler(NotifyHandler handler)
        {
            this.capabilitiesHandler = handler;
        }

        /// <summary>
        /// Raise the 'supported media controls updated' event
        /// </summary>
		private void RaiseCapabilities()
        {
            NotifyHandler handler = this.GetCapabilitiesHandler();
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Holds the HID update event handler
        /// </summary>
        public NotifyHandler GetHidUpdateHandler()
        {
            return this.hidUpdateHandler;
        }

        /// <summary>
        /// Sets the HID update event handler
        /// </summary>
		public void SetHidUpdateHandler(NotifyHandler handler)
        {
            this.hidUpdateHandler = handler;
        }

        /// <summary>
        /// Holds the event handler for 'keyboard updated'
        /// </summary>
        public NotifyHandler GetKeyboardUpdateHandler()
        {
            return this.keyboardUpdateHandler;
        }

        /// <summary>
        /// Sets the event handler for 'keyboard updated'
        /// </summary>
		public void SetKeyboardUpdateHandler(NotifyHandler handler)
        {
            this.keyboardUpdateHandler = handler;
        }

        /// <summary>
        /// Holds the title of the media currently playing
        /// </summary>
		public string GetTitle()
        {
            return this.title;
        }

        /// <summary>
        /// Sets the title of the media currently playing
        /// </summary>
		public void SetTitle(string value)
        {
            this.title = value;
        }

        /// <summary>
        /// Holds the artist of the media currently playing
        /// </summary>
		public string GetArtist()
        {
            return this.artist;
        }

        /// <summary>
        /// Sets the artist of the media currently playing
        /// </summary>
		public void SetArtist(string value)
        {
            this.artist = value;
        }

        /// <summary>
        /// Holds the album of the media currently playing
        /// </summary>
		public string GetAlbum()
        {
            return this.album;
        }


        /// <summary>
        /// Sets the album of the media currently playing
        /// </summary>
		public void SetAlbum(string value)
        {
            this.album = value;
        }

        /// <summary>
        /// Holds the radio station name of the media currently playing
        /// </summary>
		public string GetRadioStationName()
        {
            return this.radioStationName;
        }

        /// <summary>
        /// Sets the radio station name of the media currently playing
        /// </summary>
		public void SetRadioStationName(string value)
        {
            this.radioStationName = value;
        }

        /// <summary>
        /// Holds the bundle identifier of the active application
        /// </summary>
		public string GetBundleId()
        {
            return this.bundleId;
        }

        /// <summary>
        /// Sets the bundle identifier of the active application
        /// </summary>
		public void SetBundleId(string value)
        {
            this.bundleId = value;
        }

        /// <summary>
        /// Retrieve the player identifier
        /// </summary>
		public string GetPlayerId()
        {
            return this.playerId;
        }

        /// <summary>
        /// Sets the player identifier
        /// </summary>
		public void SetPlayerId(string value)
        {
            this.playerId = value;
        }

        /// <summary>
        /// The current playback state
        /// </summary>
		public PlaybackUpdate.PlaybackState GetPlaybackState()
        {
            return this.playbackState;
        }

        /// <summary>
        /// Sets the current playback state
        /// </summary>
		public void SetPlaybackState(PlaybackUpdate.PlaybackState value)
        {
            this.playbackState = value;
        }

        /// <summary>
        /// Retrieve the artwork URL of the media currently playing
        /// </summary>
		public string GetArtworkUrl()
        {
            return this.artworkUrl;
        }

        /// <summary>
        /// Sets the artwork URL of the media currently playing
        /// </summary>
		public void SetArtworkUrl(string value)
        {
            this.artworkUrl = value;
        }

        /// <summary>
        /// Retrieve the timestamp of the currently playing media
        /// </summary>
		public ulong? GetTimestamp()
        {
            return this.timestamp;
        }

        /// <summary>
        /// Sets the timestamp of the currently playing media
        /// </summary>
		public void SetTimestamp(ulong? value)
        {
            this.timestamp = value;
        }

        /// <summary>
        /// Gets a value indicating whether the apple TV is verified / connected
        /// </summary>
        /// <value>
        ///   <c>true</c> if [registered]; otherwise, <c>false</c>.
        /// </value>
		public bool IsPaired()
        {
            return this.pairingState == PairingState.Connected;
        }

        /// <summary>
        /// Searches the Keys list for a given key
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
		internal bool SupportsCommand(ControlMessage.KeyCode key)
        {
            // No key list has arrived yet, so every key reports as unsupported.
            if (this.supportedCommands == null)
            {
                return false;
            }

            return this.supportedCommands.Contains(key);
        }

		public bool CanTogglePlayPause()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.TogglePlayPause);
        }

		public bool CanPlay()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.Play);
        }

		public bool CanPause()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.Pause);
        }

		public bool CanStop()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.Stop);
        }

		public bool CanRewind()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.BeginRewind) || this.SupportsCommand(ControlMessage.KeyCode.Rewind15Seconds) || this.SupportsCommand(ControlMessage.KeyCode.Rewind30Seconds);
        }

		public bool CanEndRewind()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.EndRewind);
        }

		public bool CanFastForward()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.BeginFastForward) || this.SupportsCommand(ControlMessage.KeyCode.FastForward15Seconds) || this.SupportsCommand(ControlMessage.KeyCode.FastForward30Seconds);
        }

		public bool CanEndFastForward()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.EndFastForward);
        }

        public bool CanSkipNext()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.SkipForward) || this.SupportsCommand(ControlMessage.KeyCode.NextChapter) || this.SupportsCommand(ControlMessage.KeyCode.NextTrack);
        }

		public bool CanSkipBack()
        {
            return this.SupportsCommand(ControlMessage.KeyCode.SkipBackward) || this.SupportsCommand(ControlMessage.KeyCode.PreviousChapter) || this.SupportsCommand(ControlMessage.KeyCode.PreviousTrack);
        }

        /// <summary>
        /// Retrieve the current media type.
        /// </summary>
		public NowPlayingInfo.KeyboardStatus GetMediaType()
        {
            return this.mediaType;
        }

        /// <summary>
        /// Sets the current media type.
        /// </summary>
		public void SetMediaType(NowPlayingInfo.KeyboardStatus value)
        {
            this.mediaType = value;
        }

		public bool IsAudio()
        {
            return this.GetMediaType() == NowPlayingInfo.KeyboardStatus.Editing;
        }

		public bool IsVideo()
        {
            return this.GetMediaType() == NowPlayingInfo.KeyboardStatus.Visible;
        }

		public double GetDuration()
        {
            return this.duration;
        }

		public void SetDuration(double value)
        {
            this.duration = value;
        }

		public double GetElapsedTime()
        {
            return this.elapsedTime;
        }

		public void SetElapsedTime(double value)
        {
            this.elapsedTime = value;
        }

		public bool IsKeyboardActive()
        {
            return this.keyboardActive;
        }

		public void SetKeyboardActive(bool value)
        {
            this.keyboardActive = value;
        }

        /// <summary>
        /// Retrieves the keyboard text
        /// </summary>
		public string GetKeyboardText()
        {
            return this.keyboardText;
        }

        /// <summary>
        /// Sets the keyboard text
        /// </summary>
		public void SetKeyboardText(string value)
        {
            this.keyboardText = value;
        }

		public int GetActiveZone()
        {
            return this.activeZone;
        }

		public void SetActiveZone(int value)
        {
            this.activeZone = value;
        }

        /// <summary>
        /// Determines if the Apple TV is connected
        /// </summary>
		public bool IsSocketConnected()
        {
            return this.client != null && this.client.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED;
        }

        /// <summary>
        /// Unpacks a packet from the Apple TV and generates the default response and error responses
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="length">The length.</param>
        /// <param name="prefixSize">The size of the length prefix.</param>
        private void ProcessPacket(byte[] bytes, int length, int prefixSize)
        {
            switch (this.pairingState)
            {
                case PairingState.Identifying:
                    // Observers are notified as soon as the first reply arrives.
                    this.RaiseConnected();
                    // Each stage's reply moves the handshake forward. Any failure sets the state
                    // to Disconnected, so the next frame lands in the retry branch.
                    if (this.HandleIdentifyResponse(DecodeMessage(bytes, length, prefixSize)) == PairResult.Success)
                    {
                        this.SendVerifyStep1(seed);
                    }
                    else
                    {
                        this.pairingState = PairingState.Disconnected;
                        
                        this.statusMessage = "Apple TV 'identify' failed!";
                        ErrorLog.Error("MediaRemoteClient: '{0}' Failed to identify Apple TV", this.nodeName);
                    }
                    break;

                case PairingState.VerifyStep1:
                    if (this.HandleVerifyStep1(DecodeMessage(bytes, length, prefixSize)) == PairResult.Success)
                    {
                        this.SendVerifyStep2(seed);
                    }
                    else
                    {
                        this.pairingState = PairingState.Disconnected;
                        
                        this.statusMessage = "Apple TV 'verify(1)' failed!";
                        ErrorLog.Error("MediaRemoteClient: '{0}' Failed on verification step 1", nodeName);
                    }
                    break;

                case PairingState.VerifyStep2:
                    if (this.HandleVerifyStep2(DecodeMessage(bytes, length, prefixSize)) == PairResult.Success)
                    {
                        ErrorLog.Notice("MediaRemoteClient: '{0}' Successfully verified pairing keys", nodeName);
                        
                        // The initial state is sent only after the keys exist, so these messages
                        // go out encrypted.
                        SendInitialState();
                        
                        this.RaiseConnected();
                    }
                    else
                    {
                        this.pairingState = PairingState.Disconnected;
                        
                        this.statusMessage = "Apple TV 'verify(2)' failed!";
                        ErrorLog.Error("MediaRemoteClient: '{0}' Failed on verification step 2", this.nodeName);
                    }
                    break;
                
                case PairingState.Connected:
                    try
                    {
                        // Only protobuf decode errors are handled here. Any other exception
                        // reaches the receive handler and resets the connection.
                        this.HandleUpdate(DecodeMessage(bytes, length, prefixSize));
                    }
                    catch (ProtobufTagException exception)
                    {
                        ErrorLog.Warn("MediaRemoteClient: Protobuf Tag - {0}.", exception.Message);
                    }
                    catch (ProtobufWireTypeException exception)
                    {
                        ErrorLog.Warn("MediaRemoteClient: Protobuf WireType - {0}.", exception.Message);
                    }
                        
                    break;
                
                case PairingState.Disconnected:
                    this.RaiseConnected();
                    
                    // Attempts 0 to 3 each cause a reset, which is four retries at most. After
                    // that, only the status text changes until ResetConnection(true) clears the
                    // count.
                    if (this.verifyAttempts <= 3)
                    {
                        this.ResetConnection(false);
                        
                        this.verifyAttempts++;
                        
                        ErrorLog.Error("MediaRemoteClient: '{0}' Failed to verify with Apple TV {1} Times.", this.nodeName, this.verifyAttempts);
                    }
                    else
                    {
                        this.statusMessage = "Apple TV 'Verify' failed!";
                    }
                    break;

                default:
                    ErrorLog.Warn("MediaRemoteClient: '{0}' Unhandled message from Apple TV", nodeName);
                    
                    break;
            }
        }

        /// <summary>
        /// Retrieves the protobuf message from the array (handling encryption as required)
        /// </summary>
		public DeviceMessage DecodeMessage(byte[] bytes, int length, int prefixSize)
        {
			if (bytes.Length > 0)
			{
				if (this.encrypted == false)
				{
					FrameDecoder plainReader = new FrameDecoder(bytes, 0, length);
					DeviceMessage message = new DeviceMessage();
					plainReader.ReadMessage(message);
					
					// remoteStatus is updated only for unencrypted messages. The identify and
					// verify handlers check it before reading their payload.
					this.remoteStatus = (DeviceMessage.MessageStatus)message.ErrorCode;
					
					return message;
				}

                // The encrypted body follows the length prefix. Only those bytes are passed to the
                // cipher.
                byte[] data = new byte[length - prefixSize];

                Array.Copy(bytes, prefixSize, data, 0, length - prefixSize);

                // This mirrors the 1024-byte limit in SplitMessages. Larger frames return null and
                // are ignored by HandleUpdate.
                if (length <= 1024)
                {                    
                    byte[] decrypted = this.DecryptPayload(data);

                    FrameDecoder reader = new FrameDecoder(decrypted, 0, decrypted.Length);
                    DeviceMessage message = new DeviceMessage();
                    reader.MergeRemaining(message);

                    // The counter moves once for each frame decrypted. It is the nonce source for
                    // the next frame, so a missed increment makes every later decrypt fail.
                    this.receiveCounter++;

                    return message;
                }

                this.receiveCounter++;
                return null;
			}

			return null;
		}

        /// <summary>
        /// Writes the protobuf serializable message to the AppleTV
        /// </summary>
		public void SendMessage(IMessage message)
        {
			if (this.client != null)
			{
				int bytesToSend;
                try
                {
                    // The send lock is static, so every instance shares it. It stops two threads
                    // interleaving writes to the shared send buffer and the counter.
                    sendLock.Enter();

                    bytesToSend = message.ComputeSize();

                    int prefixSize = VarintCodec.SizeOfLength(bytesToSend);

                    if (this.encrypted == false)
                    {
                        // Unencrypted frame: a length prefix sized from the body, then the body
                        // itself, written into the shared send buffer.
                        FrameWriter plainWriter = new FrameWriter(this.sendBuffer, 0, prefixSize + bytesToSend);
                        plainWriter.Write(message);

                        this.client.SendData(this.sendBuffer, prefixSize + bytesToSend);
                    }
                    else
                    {
                        // Encrypted path: the plain body is serialised first, then encrypted, then
                        // framed with a prefix sized from the ciphertext length.
                        FrameWriter plainWriter = new FrameWriter(this.sendBuffer, 0, bytesToSend);
                        plainWriter.WriteBody(message);

                        // The send buffer is larger than the body, so only the exact body bytes
                        // are copied before encryption.
                        var plainbytes = new byte[bytesToSend];
                        Array.Copy(this.sendBuffer, plainbytes, bytesToSend);

                        byte[] payload = this.EncryptPayload(plainbytes);

                        int encryptedPrefixSize = VarintCodec.SizeOfLength(payload.Length);

                        FrameWriter encryptedWriter = new FrameWriter(this.sendBuffer, 0, encryptedPrefixSize + payload.Length);
                        encryptedWriter.Write(payload);

                        this.client.SendData(this.sendBuffer, encryptedPrefixSize + payload.Length);

                        // The increment comes after the send so the next frame uses the next
                        // nonce. Unencrypted frames never change it.
                        this.sendCounter++;
                    }
                }
                finally
                {
                    sendLock.Leave();
                }
			}
            else
            {
				ErrorLog.Warn("MediaRemoteClient: '{0}' We can't send a command until the Apple TV has advertised its IP address and Port - Check Bonjour setup", nodeName);
			}
		}

        /// <summary>
        /// Generates the standard nonce array for encryption modes amongst mediaremote controls
        /// </summary>
        public static byte[] BuildNonce(int counter)
        {
            // 12 bytes, with the counter in bytes 4 to 7 (little endian)

			byte[] nonce = new byte[12];
			
            // The counter is stored little-endian in bytes 4 to 7, and bytes 0 to 3 stay zero. For
            // example, counter 258 gives byte 4 = 0x02 and byte 5 = 0x01.
            nonce[4] = (byte)counter;
            nonce[5] = (byte)(counter >> 8);
            nonce[6] = (byte)(counter >> 16);
            nonce[7] = (byte)(counter >> 24);
            
            return nonce;
		}


        /// <summary>
        /// Encrypts a block of bytes for the MRP interface
        /// </summary>
		public byte[] EncryptPayload(byte[] data)
        {
			// Each direction has its own key and counter. The send counter grows only when an
			// encrypted frame is written.
			byte[] nonce = BuildNonce(this.sendCounter);

			return AeadCipher.Seal(this.writeKey, null, data, nonce);
		}

        /// <summary>
        /// Decrypts a block of bytes for the MRP interface
        /// </summary>
		public byte[] DecryptPayload(byte[] data)
        {
			byte[] nonce = BuildNonce(this.receiveCounter);

            return AeadCipher.Open(this.readKey, null, data, nonce);
		}

        /// <summary>
        /// Initiates the verification phase 
        /// </summary>
        private PairResult StartIdentify()
        {
            // Identification always starts unencrypted, so the unencrypted framing is used even
            // after a reconnect.
            this.encrypted = false;

            DeviceMessage identifyRequest = this.CreateDeviceInfoMessage("Zenvatix");
            // The state is set before sending so the reply is routed to the identify handler.
            this.pairingState = PairingState.Identifying;
            this.SendMessage(identifyRequest);

            return PairResult.Success;
        }


        /// <summary>
        /// Handles the response to the identification request
        /// </summary>
		private PairResult HandleIdentifyResponse(DeviceMessage message)
        {
            try
            {
                if (message != null && this.remoteStatus == DeviceMessage.MessageStatus.Ok)
                {
                    this.remoteIdentifier = ((DeviceInfoMessage) message.Payload).Identifier.ToUpper();
                    this.remoteDeviceUid = ((DeviceInfoMessage) message.Payload).DeviceUid.ToUpper();
                    return PairResult.Success;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Notice("ATV Identify failed: " + ex.Message);
            }

            return PairResult.Failure;
        }

        /// <summary>
        /// Generates a public/private keypair and sends the public key to the AppleTV
        /// </summary>
		private PairResult SendVerifyStep1(byte[] seedBytes)
        {
            // A new session starts its counters at zero, matching the peer, before any encrypted
            // traffic.
            this.sendCounter = 0;
            
            this.receiveCounter = 0;

            this.privateKey = new byte[32];

            RandomNumberGenerator.Create().GetBytes(this.privateKey);

            // The private key is passed through this call before the public key is derived from
            // it.
            KeyAgreement.ClampPrivateKey(this.privateKey);
            
            this.publicKey = KeyAgreement.GetPublicKey(this.privateKey);
            
            List<TaggedRecord> tlvs = new List<TaggedRecord>();

            // add the state record

            tlvs.Add(new TaggedRecord
                     {
                         TypeCode = 6,
                         Length = 1,
                         Data = new byte[] { 1 }
                     });

            tlvs.Add(new TaggedRecord
                     {
                         TypeCode = 3,
                         Length = 32,
                         Data = this.publicKey
                     });

            // The verify exchange is sent as an unencrypted frame. Encryption starts only after
            // step 2 succeeds.
            DeviceMessage sendVerifyStep1 = this.CreatePairingMessage(SegmentCodec.SerializeRecords(tlvs), 3, true, true);
			
            // The state is set before sending so the reply is routed to HandleVerifyStep1.
            this.pairingState = PairingState.VerifyStep1;
            
            this.SendMessage(sendVerifyStep1);
			
            return PairResult.Success;
		}
		
        /// <summary>
        /// Does the first verification steps
        /// </summary>
		private PairResult HandleVerifyStep1(DeviceMessage responseMessage)
        {
            try
            {
                if (responseMessage != null && this.remoteStatus == DeviceMessage.MessageStatus.Ok)
                {
                    // perform the verification
					List<TaggedRecord> records = SegmentCodec.ParseRecords(((CryptoPairingMessage) responseMessage.Payload).PairingData);

                    // Record type 5 holds the encrypted block and type 3 holds the peer's public
                    // key. A missing record throws, and the catch below turns that into Failure.
                    byte[] encryptedData = records.Find(f => f.TypeCode == 5).Data;

                    this.remotePublicKey = records.Find(f => f.TypeCode == 3).Data;
                    
                    this.sharedSecret = KeyAgreement.ComputeSharedSecret(this.privateKey, this.remotePublicKey);

                    KeyDerivation derivation = new KeyDerivation();
                    // The salt and info strings must match the peer's exactly, or the derived key
                    // will not decrypt its block.
                    byte[] calcSaltBytes = Encoding.UTF8.GetBytes("Pair-Verify-Encrypt-Salt");
                    byte[] calcInfoBytes = Encoding.UTF8.GetBytes("Pair-Verify-Encrypt-Info");

                    this.verifyKey = derivation.DeriveKey(calcSaltBytes, this.sharedSecret, calcInfoBytes, 32);

                    byte[] nonce4 = new byte[] { 0, 0, 0, 0 };
                    // Nonce for this step: four zero bytes followed by the 8-byte label, 12 bytes
                    // in total.
                    byte[] nonce12 = ByteArrays.Concat(nonce4, Encoding.UTF8.GetBytes("PV-Msg02"));

                    byte[] decrypted = AeadCipher.Open(this.verifyKey, null, encryptedData, nonce12);

                    records = SegmentCodec.ParseRecords(decrypted);

                    TaggedRecord identifierRecord = records.Find(c => c.TypeCode == 1);
                    string atvIdentifier = Encoding.UTF8.GetString(identifierRecord.Data, 0, identifierRecord.Data.Length);

                    // The identifier inside the decrypted block must equal the configured Apple TV
                    // pairing identifier, or verification fails.
                    if (atvIdentifier != this.atvPairingId)
                    {
                        return PairResult.Failure;
                    }

                    byte[] atvSignature = records.Find(d => d.TypeCode == 10).Data;

                    // The signed data is the peer's key, then the identifier, then our public key.
                    // The order must match what the peer signed.
                    byte[] signedData = ByteArrays.Concat(this.remotePublicKey, ByteArrays.Concat(identifierRecord.Data, this.publicKey));

                    // The signature is checked against the stored Apple TV public key.
                    bool verified = Ed25519Verifier.Verify(atvSignature, signedData, this.atvPublicKey);

                    if (verified)
                    {
                        return PairResult.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Notice("ATV Verify Step 1 failed: " + ex.Message);
            }

            return PairResult.Failure;
        }

        /// <summary>
        /// Sends our signed client identifier to the AppleTV
        /// </summary>
		private PairResult SendVerifyStep2(byte[] seedBytes)
        {
            byte[] identifier = Encoding.UTF8.GetBytes(this.pairingId);

            // The data we sign is in the reverse order from what we check: our key, then the user
            // name, then the peer's key.
            var signedData = ByteArrays.Concat(this.publicKey, ByteArrays.Concat(identifier, this.remotePublicKey));

            var expandedPrivateKey = Ed25519Verifier.ExpandPrivateKey(seedBytes);

            byte[] signature = Ed25519Verifier.Sign(signedData, expandedPrivateKey);

            List<TaggedRecord> ltvs = new List<TaggedRecord>();

            // add the identifier
            ltvs.Add(new TaggedRecord
                     {
                         TypeCode = 1,
                         Length = identifier.Length,
                         Data = identifier
                     });

            // add the signature block
            ltvs.Add(new TaggedRecord
                     {
                         TypeCode = 10,
                         Length = signature.Length,
                         Data = signature
                     });

            byte[] sigData = SegmentCodec.SerializeRecords(ltvs);

            var nonce4 = new byte[] { 0, 0, 0, 0 };

            // Step 3 uses the same verify key with a different label in the nonce.
            byte[] encryptedData = AeadCipher.Seal(this.verifyKey, null, sigData, ByteArrays.Concat(nonce4, Encoding.UTF8.GetBytes("PV-Msg03")));

            List<TaggedRecord> tlvs = new List<TaggedRecord>();

            // add a kTypeState to the transmission
            tlvs.Add(new TaggedRecord
                     {
                         TypeCode = 6,
                         Length = 1,
                         Data = new byte[] { 3 }
                     });

            // add the encrypted block
            tlvs.Add(new TaggedRecord
                     {
                         TypeCode = 5,
                         Length = encryptedData.Length,
                         Data = encryptedData
                     });

            byte[] tlvpayload = SegmentCodec.SerializeRecords(tlvs);

            // The state is set before the reply arrives, and the encrypted flag is still false
            // here, so this frame goes out unencrypted.
            DeviceMessage sendVerifyStep2 = CreatePairingMessage(tlvpayload, 3, true, false);

            this.pairingState = PairingState.VerifyStep2;

            SendMessage(sendVerifyStep2);

            return PairResult.Success;
		}

        /// <summary>
        /// Prepares the AppleTV for media MRP transfers
        /// </summary>
		private PairResult HandleVerifyStep2(DeviceMessage responseMessage)
        {
            try
            {
                if (responseMessage != null && this.remoteStatus == DeviceMessage.MessageStatus.Ok)
                {
                    List<TaggedRecord> records = SegmentCodec.ParseRecords(((CryptoPairingMessage) responseMessage.Payload).PairingData);

                    var errorRecord = records.Find(x => x.TypeCode == 7);

                    // Record type 7 signals an error from the peer. Its first byte is returned as
                    // the result. The caller treats anything other than Success (0) as failure.
                    if (errorRecord != null)
                    {
                        // problem has occurred!
                        return (PairResult) errorRecord.Data[0];
                    }

                    byte[] info;

                	KeyDerivation derivation = new KeyDerivation();
                    byte[] salt = Encoding.UTF8.GetBytes("MediaRemote-Salt");
                    info = Encoding.UTF8.GetBytes("MediaRemote-Read-Encryption-Key");

                    // Both keys share one salt and differ only in the info label. readKey decrypts
                    // incoming frames and writeKey encrypts outgoing ones.
                    this.readKey = derivation.DeriveKey(salt, this.sharedSecret, info, 32);

                    info = Encoding.UTF8.GetBytes("MediaRemote-Write-Encryption-Key");
                    this.writeKey = derivation.DeriveKey(salt, this.sharedSecret, info, 32);

                    // The encrypted flag is set only after both keys exist, so every send from
                    // here on is encrypted.
                    this.encrypted = true;
                    // Connected is the state that routes later frames to HandleUpdate.
                    this.pairingState = PairingState.Connected;
                    return PairResult.Success;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Notice("ATV Verify (part 2) failed: " + ex.Message);
            }

            return PairResult.Failure;
        }

        /// <summary>
        /// After successful verification, sends the connection state, the feature flags and the virtual touch device.
        /// </summary>
		public void SendInitialState()
        {
            var connectionState = this.CreateConnectionStateMessage();
            this.SendMessage(connectionState);

            var clientUpdatesConfig = CreateFeatureFlagsMessage(this.artworkUpdates, this.nowPlayingUpdates, this.volumeUpdates, this.keyboardUpdates);
            this.SendMessage(clientUpdatesConfig);

            // The virtual touch device is registered with both dimensions set to 32767.
            var registerHidDevice = this.CreateRegisterHidDeviceMessage(true, false, 32767, 32767);
            this.SendMessage(registerHidDevice);
        }

        /// <summary>
        /// Updates the event subscription stream 
        /// </summary>
        public void SendFeatureFlags(bool artworkUpdates, bool nowPlayingUpdates, bool volumeUpdates, bool keyboardUpdates)
        {
            this.artworkUpdates = artworkUpdates;
            this.nowPlayingUpdates = nowPlayingUpdates;
            this.volumeUpdates = volumeUpdates;
            this.keyboardUpdates = keyboardUpdates;
            // The stored flags are updated before sending, so SendInitialState resends them after
            // a reconnect.
            this.SendMessage(this.CreateFeatureFlagsMessage(artworkUpdates, nowPlayingUpdates, volumeUpdates, keyboardUpdates));
        }

        /// <summary>
        /// Seeks to a playback position in seconds (if possible)
        /// </summary>
		public void SendSeek(double position)
        {
            if (this.pairingState == PairingState.Connected)
            {
				if (this.encrypted == true)
				{
                    if (this.isActive == true)
                    {
						// Seeking sets the elapsed time locally, marks playback as paused and stops the
						// position timer before observers are notified.
						this.SetPlaybackState(PlaybackUpdate.PlaybackState.Paused);
						this.StopPositionTimer();
                        this.SetElapsedTime(position);
                        this.RaiseNowPlaying();
                        this.SendMessage(this.CreateSeekMessage(position));
					}
				}
			}
		}

        /// <summary>
        /// Sends the playback queue request to the AppleTV
        /// </summary>
		public void SendPlaybackQueueRequest()
        {
            if (this.pairingState == PairingState.Connected)
            {
				if (this.encrypted == true)
				{
                    if (this.isActive == true)
                    {
                        this.SendMessage(this.CreatePlaybackQueueRequest());
                    }
				}
			}
		}

        /// <summary>
        /// Sends text input to the AppleTV
        /// </summary>
		public void SendTextInput(string text, int mode)
        {
            if (this.pairingState == PairingState.Connected)
            {
				if (this.encrypted == true)
				{
                    if (this.isActive == true)
                    {
                        this.SendMessage(this.CreateTextInputMessage(text, mode));
                    }
				}
			}
		}

        /// <summary>
        /// Presses or releases a key by HID usage page and usage
        /// </summary>
		public void SendHidEvent(byte page, byte usage, bool pressed)
        {
            if (this.pairingState == PairingState.Connected)
            {
				if (this.encrypted == true)
				{
                    if (this.isActive == true)
                    {
                        this.SendMessage(this.CreateHidMessage(page, usage, pressed));
                    }
				}
			}
		}

        /// <summary>
        /// Handles the timer reporting on the position of your finger on the AppleTV
        /// </summary>
        private void OnTouchPoll(object userSpecific)
        {
            try
            {
                touchLock.Enter();

                if (!isActive)
                {
                    return;
                }

                this.pollTicks++;


				if (this.longPressed == false && this.moved == false)
				{
				    // A move of more than 100 units on either axis from the start point marks the
				    // touch as a drag. Once set, it is never cleared for this touch.
				    if (System.Math.Abs(this.touchStartX - this.touchX) > 100 || System.Math.Abs(this.touchStartY - this.touchY) > 100)
				    {
				        this.moved = true;
				    }
				}

				if (this.longPressed == false && this.moved == false)
				{
                    // More than 40 ticks of 5 ms each (about 200 ms) without moving sends a held
                    // Select press. The matching release is sent on Ended.
                    if (System.Math.Abs(this.touchStartX - this.touchX) < 100 && System.Math.Abs(this.touchStartY - this.touchY) < 100 && this.pollTicks > 40)
					{
                        this.longPressed = true;
                        this.SendHidPress(HidEvent.HidButton.Select);
                    }
				}

                samplesX[this.sampleIndex] = touchX;
            
                samplesY[this.sampleIndex] = touchY;
            
                // A ring of 20 samples. At 5 ms per tick the average covers the last 100 ms or so,
                // which smooths the reported position.
                this.sampleIndex = (this.sampleIndex + 1) % 20;

                int averageX = 0, averageY = 0;

                for (int n = 0; n < 20; n++)
                {
                    averageX += samplesX[n];
                    averageY += samplesY[n];
                }

                // Integer division truncates. For example, a sum of 1019 gives 50.
                averageX = averageX / 20;
            
                averageY = averageY / 20;

                // Nothing is sent while the smoothed position is unchanged, which keeps a resting
                // finger from flooding the link.
                if (averageX == this.lastAverageX && averageY == this.lastAverageY)
                {
                    return;
                }

                this.lastAverageX = averageX;
                this.lastAverageY = averageY;

			    // Positions are sent only once a Moved phase has been seen. Began and Ended are sent
			    // by HandleTouchInput.
			    if (this.touchPhase == TouchEvent.TouchPhase.Moved)
			    {
			        this.SendMessage(this.CreateTouchEventMessage((ushort) averageX, (ushort) averageY, TouchEvent.TouchPhase.Moved, this.touchDeviceId, 1));
			    }
            }
            finally
            {
                touchLock.Leave();
            }
		}

        /// <summary>
        /// Updates a touch event on the AppleTV
        /// </summary>
        public void HandleTouchInput(ushort x, ushort y, TouchEvent.TouchPhase phase)
        {
            if (!this.isActive)
            {
                return;
            }
            
            try
            {
                touchLock.Enter();

                // Touch needs a session and a nonzero touch device id, which comes from a
                // register-HID-device result. Otherwise polling stops.
                if (this.pairingState == PairingState.Connected && this.encrypted == true && this.touchDeviceId > 0)
                {
                    switch (phase)
                    {
                        case TouchEvent.TouchPhase.Began:
                            this.touchStartX = x;
                            this.touchStartY = y;

                            this.lastAverageX = x;
                            this.lastAverageY = y;
                            
                            this.touchX = x;
                            this.touchY = y;

                            this.longPressed = false;
                            this.moved = false;

                            this.touchPhase = TouchEvent.TouchPhase.Began;
                            
                            // Filling the ring with the start point keeps the first averages from
                            // being pulled toward the previous touch.
                            for (int i = 0; i < 20; i++)
                            {
                                this.samplesX[i] = this.touchX;
                                
                                this.samplesY[i] = this.touchY;
                            }

                            this.SendMessage(this.CreateTouchEventMessage(x, y, TouchEvent.TouchPhase.Began, this.touchDeviceId, 1));
                            
                            this.pollTicks = 0;

                            // Polling restarts with the tick count at zero for the long-press
                            // timing.
                            this.touchPollTimer.Reset(5, 5);

                            break;

                        case TouchEvent.TouchPhase.Moved:
                            this.touchPhase = TouchEvent.TouchPhase.Moved;
                            this.touchX = x;
                            this.touchY = y;

                            break;

                        case TouchEvent.TouchPhase.Ended:
                            // Polling stops first, so the timer cannot send a Moved event after
                            // Ended.
                            this.touchPollTimer.Stop();

                            // pollTicks is cleared before the tap test, so the tap test below
                            // (pollTicks < 40) always passes here.
                            this.pollTicks = 0;
                        
                            this.touchPhase = TouchEvent.TouchPhase.Ended;

                            this.touchX = x;
                            this.touchY = y;

                            // There are three endings. A drag sends only Ended. A long press
                            // releases Select, then sends Ended. A short tap sends a full Select
                            // press and release, then Ended.
                            if (this.moved == true && this.longPressed == false)
                            {
                                this.SendMessage(this.CreateTouchEventMessage(touchX, touchY, TouchEvent.TouchPhase.Ended, touchDeviceId, 1));
                                
                                this.longPressed = false;
                                this.moved = false;
                            }
                            else if (this.longPressed == true && this.moved == false)
                            {
                                this.SendHidRelease(HidEvent.HidButton.Select);
                                this.SendMessage(this.CreateTouchEventMessage(touchX, touchY, TouchEvent.TouchPhase.Ended, touchDeviceId, 1));
                                
                                this.longPressed = false;
                                this.moved = false;
                            }
                            else if (this.longPressed == false && this.moved == false && this.pollTicks < 40)
                            {
                                this.SendHidCommand(HidEvent.HidButton.Select);
                                this.SendMessage(this.CreateTouchEventMessage(touchX, touchY, TouchEvent.TouchPhase.Ended, touchDeviceId, 1));
                                
                                this.longPressed = false;
                                this.moved = false;
                            }

                            break;
                    }
                }
                else
                {
                    this.touchPollTimer.Stop();
                }
            }
            finally
            {
                touchLock.Leave();
            }
        }

        /// <summary>
        /// Presses and releases a HID button
        /// </summary>
        public void SendHidCommand(HidEvent.HidButton button)
        {
            if (this.client != null)
            {
                if (this.pairingState == PairingState.Connected)
                {
                    if (this.encrypted == true)
                    {
                        if (this.isActive == true)
                        {
                            try
                            {
                                touchLock.Enter();

                                // Press and release are sent together under the touch lock so they
                                // do not interleave with touch messages.
                                this.SendMessage(this.CreateHidMessage(button, true));
                                this.SendMessage(this.CreateHidMessage(button, false));
                            }
                            finally
                            {
                                touchLock.Leave();
                            }
                        }
                    }
                }
            }
            else
            {
                ErrorLog.Warn("MediaRemoteClient: We can't send a HID command until the Apple TV has advertised its IP address and Port - Check Bonjour/Firmware setup");
            }
        }

        /// <summary>
        /// Pushes down on the specific HID button
        /// </summary>
        /// <param name="button">The button.</param>
        public void SendHidPress(HidEvent.HidButton button)
        {
            if (this.client != null)
            {
                if (this.pairingState == PairingState.Connected)
                {
                    if (this.encrypted == true)
                    {
                        if (this.isActive == true)
                        {
                            this.SendMessage(this.CreateHidMessage(button, true));
                        }
                    }
                }
            }
            else
            {
                ErrorLog.Warn("MediaRemoteClient: We can't send a nav command until the Apple TV has advertised its IP address and Port - Check Bonjour/Firmware setup");
            }
        }

        /// <summary>
        /// Releases a specific HID button
        /// </summary>
        public void SendHidRelease(HidEvent.HidButton button)
        {
            if (this.client != null)
            {
                if (this.pairingState == PairingState.Connected)
                {
                    if (this.encrypted == true)
                    {
                        if (this.isActive == true)
                        {
                            this.SendMessage(this.CreateHidMessage(button, false));
                        }
                    }
                }
            }
            else
            {
                ErrorLog.Warn("MediaRemoteClient: We can't send a nav (release) command until the Apple TV has advertised its IP address and Port - Check Bonjour/Firmware setup");
            }
        }

        /// <summary>
        /// Instructs the Apple TV to perform a specific media function
        /// </summary>
        public void SendControlCommand(ControlMessage.KeyCode functionname)
        {
            if (this.client != null)
            {
                if (this.pairingState == PairingState.Connected)
                {
                    if (this.encrypted == true)
                    {
                        if (this.isActive == true)
                        {
                            this.SendMessage(this.CreateKeyMessage(functionname));
                        }
                    }
                }
            }
            else
            {
                ErrorLog.Warn("MediaRemoteClient: We can't send a control command until the Apple TV has advertised its IP address and Port - Check Bonjour/Firmware setup");
            }
        }

        /// <summary>
        /// Starts the position timer while playing and stops it while paused or stopped.
        /// </summary>
        private void UpdatePositionTimer()
        {
			// States other than Playing, Paused and Stopped leave the timer as it is.
			if (this.GetPlaybackState() == PlaybackUpdate.PlaybackState.Playing)
			{
                // playing
                if (!positionTimerRunning)
                {
                    this.StartPositionTimer();
                }
			}
            else if (this.GetPlaybackState() == PlaybackUpdate.PlaybackState.Paused || this.GetPlaybackState() == PlaybackUpdate.PlaybackState.Stopped)
			{
                // paused, stopped
                if (positionTimerRunning)
                {
                    this.StopPositionTimer();
                }
			}
        }

        /// <summary>
        /// Accepts Media State updates from the Target device.
        /// </summary>
        /// <param name="message">The message.</param>
        public void HandleUpdate(DeviceMessage message)
        {
            if (message == null)
            {
                return;
            }

            if (message.Payload is PlaybackUpdate)
            {
                PlaybackUpdate setState = message.Payload as PlaybackUpdate;

                // Unknown does not overwrite the stored playback state.
                if (setState.GetPlaybackState() != PlaybackUpdate.PlaybackState.Unknown)
                {
                    this.SetPlaybackState(setState.GetPlaybackState());
                    this.UpdatePositionTimer();
                    this.RaiseNowPlaying();
                }

                if (setState.GetSupportedCommands() != null && setState.GetSupportedCommands().GetCommands() != null)
                {
                    // The supported-key list is replaced in full, never merged. Keys with no
                    // enabled flag count as supported.
                    this.supportedCommands = new List<ControlMessage.KeyCode>();
                    foreach (ControlMessage key in setState.GetSupportedCommands().GetCommands())
                    {
                        if (!key.Enabled.HasValue || key.Enabled.Value)
                        {
                            this.supportedCommands.Add(key.Command);
                        }
                    }

                    this.RaiseCapabilities();
                }

                if (setState.GetNowPlayingInfo() != null)
                {
                    this.SetTitle(setState.GetTitle());
                    this.SetArtist(setState.GetArtist());
                    this.SetAlbum(setState.GetAlbum());

                    this.SetTimestamp(setState.GetTimestamp());
                    this.SetPlayerId(setState.GetDisplayId());
                    this.SetDuration(setState.GetDuration().HasValue ? setState.GetDuration().Value : 0d);
                    this.SetElapsedTime(setState.GetElapsedTime().HasValue ? setState.GetElapsedTime().Value : 0d);
                    this.SetMediaType(setState.GetMediaType());

                    this.UpdatePositionTimer();
                    this.RaiseNowPlaying();
                }
            }
            else if (message.Payload is ButtonMessage)
            {
                ButtonMessage contentItemUpdate = message.Payload as ButtonMessage;

                if (contentItemUpdate.GetContentItem() != null && contentItemUpdate.GetContentItem().GetMetadata() != null)
                {
                    NowPlayingInfo metadata = contentItemUpdate.GetContentItem().GetMetadata();

                    this.SetTitle(metadata.GetTitle());
                    this.SetArtist(metadata.GetArtist());
                    this.SetAlbum(metadata.GetAlbumName());

                    // A nonempty series name takes the place of the album name.
                    if (!string.IsNullOrEmpty(metadata.GetSeriesName()))
                    {
                        this.SetAlbum(metadata.GetSeriesName());
                    }

                    this.SetRadioStationName(metadata.GetRadioStationName());
                    this.SetArtworkUrl(metadata.ArtworkUrl);
                    // These updates carry no position, so the timestamp is set to zero.
                    this.SetTimestamp(0);
                    this.SetPlayerId(metadata.GetContentId());

                    // Missing values become 0, and a missing media type becomes 0.
                    this.SetDuration(metadata.GetDuration().HasValue ? metadata.GetDuration().Value : 0d);
                    this.SetElapsedTime(metadata.GetElapsedTime().HasValue ? metadata.GetElapsedTime().Value : 0d);
                    this.SetMediaType((NowPlayingInfo.KeyboardStatus) (metadata.GetMediaType().HasValue ? metadata.GetMediaType().Value : 0));

                    bool isPlaying = false;

                    if (metadata.IsCurrentlyPlaying().HasValue)
                    {
                        isPlaying |= metadata.IsCurrentlyPlaying().Value;
                    }

                    // Any rate above zero also counts as playing. If neither value is
                    // present, the state is Paused.
                    if (metadata.PlaybackRate.HasValue)
                    {
                        isPlaying |= metadata.PlaybackRate.Value > 0f;
                    }
                    
                    this.SetPlaybackState(isPlaying ? PlaybackUpdate.PlaybackState.Playing : PlaybackUpdate.PlaybackState.Paused);

                    this.UpdatePositionTimer();
                    this.RaiseNowPlaying();
                }
            }
            else if (message.Payload is VolumeMessage)
            {
                VolumeMessage setPlayer = message.Payload as VolumeMessage;

                if (setPlayer.GetPlayerPath() != null && setPlayer.GetPlayerPath().Client != null)
                {
                    this.SetBundleId(setPlayer.GetPlayerPath().Client.GetBundleId());

                    this.RaiseNowPlaying();
                }
            }
            else if (message.Payload is AppLaunchUpdate)
            {
                AppLaunchUpdate removePlayer = message.Payload as AppLaunchUpdate;

                if (removePlayer.GetPlayerPath() != null && removePlayer.GetPlayerPath().Client != null)
                {
                    // Launching an app clears the metadata and marks playback as stopped.
                    this.SetTitle(string.Empty);
                    this.SetArtist(string.Empty);
                    this.SetAlbum(string.Empty);

                    this.SetPlaybackState(PlaybackUpdate.PlaybackState.Stopped);

                    this.SetBundleId(removePlayer.GetPlayerPath().Client.GetBundleId());

                    this.RaiseNowPlaying();
                }
            }
            else if (message.Payload is ArtworkMessage)
            {
                ArtworkMessage updateClient = message.Payload as ArtworkMessage;

                if (updateClient.GetClient() != null)
                {
                    this.SetBundleId(updateClient.GetClient().GetBundleId());

                    this.RaiseNowPlaying();
                }
            }
            else if (message.Payload is KeyboardUpdate)
            {
                // Keyboard message
                KeyboardUpdate keyboardUpdate = message.Payload as KeyboardUpdate;

                switch (keyboardUpdate.GetState())
                {
                    // Codes 2, 4 and 7 mark the keyboard active and code 5 marks it inactive. Any other
                    // code marks it inactive and clears the text.
                    case 2:
                    case 4:
                    case 7:

                        this.SetKeyboardActive(true);
                        this.SetKeyboardText(keyboardUpdate.GetText());

                        break;

                    case 5:

                        this.SetKeyboardActive(false);
                        this.SetKeyboardText(keyboardUpdate.GetText());

                        break;

                    default:

                        ErrorLog.Notice("MediaRemote: Unhandled Keyboard Update State '{0}'", keyboardUpdate.GetState());

                        this.SetKeyboardActive(false);
                        this.SetKeyboardText(string.Empty);
                        
                        break;
                }
                
                NotifyHandler handler = GetKeyboardUpdateHandler();
                if (handler != null)
                {
                    handler();
                }
            }
            else if (message.Payload is DimensionsMessage)
            {
                DimensionsMessage hidDeviceResult = message.Payload as DimensionsMessage;

                // An error code of 0 means DeviceIdentifier is the touch device id. Any other code
                // sets the id to 0, which disables touch input.
                if (hidDeviceResult.ErrorCode == 0)
                {
                    this.touchDeviceId = (ushort) hidDeviceResult.DeviceIdentifier;
                }
                else
                {
                    this.touchDeviceId = 0;
                }
            }
        }

        /// <summary>
        /// Creates the identification request sent at the start of the verification.
        /// </summary>
        public DeviceMessage CreateDeviceInfoMessage(string name)
        {
            DeviceMessage identifierMsg = new DeviceMessage();

            identifierMsg.Kind = DeviceMessage.MessageKind.DEVICE_INFO;

            // Each request carries a fresh uppercase GUID.
            identifierMsg.Identifier = Guid.NewGuid().ToString().ToUpper();

            identifierMsg.Payload = new DeviceInfoMessage
            {
                Identifier = this.pairingId, // the controller's pairing identifier
                Name = name,
                LocalizedModelName = "Zenvatix",
                SystemBuildVersion = "14G60",
                ApplicationBundleIdentifier = "com.Zenvatix.TVRemote",
                ApplicationBundleVersion = "320.15",
                ProtocolVersion = 1,
                LastSupportedMessageType = 62,
                SupportsSystemPairing = true,
                AllowsPairing = true
            };

            return identifierMsg;
        }

        /// <summary>
        /// Creates a pairing verification message for the AppleTV
        /// </summary>
        public DeviceMessage CreatePairingMessage(byte[] pairingData, int? state, bool? usingSystemPairing, bool? retrying)
        {
            DeviceMessage message = new DeviceMessage();
            
            message.Kind = DeviceMessage.MessageKind.CRYPTO_PAIRING;
            
            message.Payload = new CryptoPairingMessage
            {
                Status = 0,
                State = state,
                IsUsingSystemPairing = usingSystemPairing,
                IsRetrying = retrying,
                PairingData = pairingData
            };

            return message;
        }

        /// <summary>
        /// Creates a HID button event
        /// </summary>
        public DeviceMessage CreateHidMessage(HidEvent.HidButton button, bool pressed)
        {
            DeviceMessage sendHIDEventMsg = new DeviceMessage();
            sendHIDEventMsg.Kind = DeviceMessage.MessageKind.SEND_HID_EVENT;

            sendHIDEventMsg.Payload = new HidEvent(button, pressed);

            return sendHIDEventMsg;
        }

        /// <summary>
        /// Creates a media command
        /// </summary>
        public DeviceMessage CreateKeyMessage(ControlMessage.KeyCode key)
        {
            DeviceMessage sendCommandMsg = new DeviceMessage();
            sendCommandMsg.Kind = DeviceMessage.MessageKind.SEND_COMMAND;
            
            sendCommandMsg.Payload = new KeyMessage(key);

            return sendCommandMsg;
        }

        /// <summary>
        /// Pushes down/releases an HID key event
        /// </summary>
        public DeviceMessage CreateHidMessage(byte page, byte usage, bool pressed)
        {
            DeviceMessage message = new DeviceMessage();
            
            message.Kind = DeviceMessage.MessageKind.SEND_HID_EVENT;
            
            message.Payload = new HidEvent(page, usage, pressed);

            return message;
        }

        /// <summary>
        /// Creates the set-connection-state message sent after verification
        /// </summary>
        public DeviceMessage CreateConnectionStateMessage()
        {
            DeviceMessage message = new DeviceMessage
            {
                Kind = DeviceMessage.MessageKind.TOUCH_START,
                Payload = new StatefulProcessor
                {
                    CurrentMode = StatefulProcessor.ModeKind.Enabled
                }
            };

            return message;
        }

        /// <summary>
        /// Creates a seek to a playback position in seconds
        /// </summary>
		public DeviceMessage CreateSeekMessage(double position)
        {
            var result = new DeviceMessage();
            result.Kind = DeviceMessage.MessageKind.SEND_COMMAND;

            var command = new KeyMessage(ControlMessage.KeyCode.SetVolume);
            var options = new VolumeMessage2
            {
                PlaybackPosition = position,
            };
            command.SetOptions(options);

            result.Payload = command;

            return result;
        }

        /// <summary>
        /// Creates the playback queue request
        /// </summary>
        public DeviceMessage CreatePlaybackQueueRequest()
        {
            DeviceMessage message = new DeviceMessage();
            
            message.Kind = DeviceMessage.MessageKind.CLIENT_UPDATES_CONFIG;
            
            message.Payload = new KeyboardSession
            {
                Location = 0,
                Length = 1,
                RequestId = Guid.NewGuid().ToString()
            };

            return message;
        }

        /// <summary>
        /// Sets the event subscription stream
        /// </summary>
        public DeviceMessage CreateFeatureFlagsMessage(bool artworkUpdates, bool nowPlayingUpdates, bool volumeUpdates, bool keyboardUpdates)
        {
            DeviceMessage message = new DeviceMessage();

            message.Kind = DeviceMessage.MessageKind.SET_CONNECTION_STATE;

            message.Payload = new FeatureFlagsMessage
            {
                ArtworkUpdates = artworkUpdates,
                NowPlayingUpdates = nowPlayingUpdates,
                VolumeUpdates = volumeUpdates,
                KeyboardUpdates = keyboardUpdates
            };

            return message;
        }

        /// <summary>
        /// Creates a message without payload
        /// </summary>
        public DeviceMessage CreateNoOpMessage()
        {
            DeviceMessage message = new DeviceMessage
            {
                Kind = DeviceMessage.MessageKind.GET_KEYBOARD_SESSION
            };

            return message;
        }

        /// <summary>
        /// Creates a text input message
        /// </summary>
		public DeviceMessage CreateTextInputMessage(string text, int mode)
        {
            DeviceMessage message = new DeviceMessage();
            message.Kind = DeviceMessage.MessageKind.PLAYER_PATH;

            message.Payload = new ChannelMessage
            {
                Action = (ChannelMessage.ActionType) mode,
                Text = text
            };

            return message;
        }

        /// <summary>
        /// Registers the virtual touch device with the Apple TV
        /// </summary>
        public DeviceMessage CreateRegisterHidDeviceMessage(bool absolute, bool integratedDisplay, float width, float height)
        {
            var message = new DeviceMessage
            {
                Kind = DeviceMessage.MessageKind.REGISTER_HID_DEVICE,
                Identifier = Guid.NewGuid().ToString().ToUpper(),
                Payload = new WrapperMessage
                {
                    Inner = new EnvelopeMessage
                    {
                        Absolute = absolute,
                        IntegratedDisplay = integratedDisplay,
                        ScreenWidth = width,
                        ScreenHeight = height
                    }
                }
            };

            return message;
        }

        /// <summary>
        /// Creates a digitizer event for the AppleTV
        /// </summary>
        public DeviceMessage CreateDigitizerEvent(ushort x, ushort y, DigitizerEvent.DigitizerPhase phase, ushort finger)
        {
            DeviceMessage sendVirtualTouchEventMsg = new DeviceMessage();
            sendVirtualTouchEventMsg.Kind = DeviceMessage.MessageKind.SEND_VENDOR_MESSAGE;

            sendVirtualTouchEventMsg.Payload = new DigitizerEvent(x, y, phase, finger, 1);

            return sendVirtualTouchEventMsg;
        }

        /// <summary>
        /// Creates a touch event for the AppleTV
        /// </summary>
        public DeviceMessage CreateTouchEventMessage(ushort x, ushort y, TouchEvent.TouchPhase phase, ushort deviceId, ushort finger)
        {
            DeviceMessage sendTouchEventMsg = new DeviceMessage();
            sendTouchEventMsg.Kind = DeviceMessage.MessageKind.SEND_TOUCH_EVENT;

            sendTouchEventMsg.Payload = new TouchPayload
            {
                VirtualDeviceId = deviceId,
                Event = new TouchEvent
                {
                    X = x,
                    Y = y,
                    Phase = phase,
                    Finger = finger
                }
            };

            return sendTouchEventMsg;
        }

        /// <summary>
        /// Identifies the state the connection object is in
        /// </summary>
        private enum PairingState
        {
            Disconnected = 0,
            Identifying = 1,
            VerifyStep1 = 2,
            VerifyStep2 = 3,
            /// <summary>
            /// Connected is 5, and the value 4 is unused.
            /// </summary>
            Connected = 5
        }


        /// <summary>
        /// Splits the receive buffer into messages
        /// </summary>
        private enum ParseMode
        {
            Normal,
            Oversize
        }

        /// <summary>
        /// The result of a pairing step
        /// </summary>
        private enum PairResult
        {
            Success = 0,
            /// <summary>
            /// Failure is 101. Step 2 can also return the peer's error byte cast to this type.
            /// </summary>
            Failure = 101
        }


        // delegates
        public delegate void NotifyHandler();

        public delegate void SocketStatusHandler(SocketStatus status);
    }
}
