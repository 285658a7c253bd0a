using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Torrimex.Navsuite.Logging;
using Torrimex.Toolkit.ExceptionManagement;
using Torrimex.Toolkit.DisposableBase;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.NetworkTools;

namespace Torrimex.Navsuite.RadarNetwork
{
    /// <summary>
    /// UDP multicast endpoint. One socket, bound to the group port on every local address, both
    /// sends to the group and receives from it. Received datagrams are raised from the background
    /// thread that Listen starts.
    /// </summary>
    public class UDPClient : DisposableBase, ISender, IReceiver
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        public delegate void ReceivedDataHandler(object sender, byte[] e);
        public event ReceivedDataHandler ReceivedDataEvent;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]

        public delegate void SendDataHandler(object sender, byte[] e);
        public event SendDataHandler SendDataEvent;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]

        public delegate void ErrorDataHandler(object sender, string e);
        public event ErrorDataHandler ErrorDataEvent;
        [Disposable]
        private Socket _Socket;
        [Disposable]
        private byte[] _ReceiveBuffer;
        [Disposable]
        private EndPoint _ClientEndPoint;
        [Disposable]
        private string _ThreadName;
        [Disposable]
        private Thread _WorkingThread;
        [Disposable]
        IPEndPoint _LocalEndPoint;
        private bool _Stopping = false;

        /// <summary>
        /// Receive loop of the working thread. It ends when _Stopping is seen before a receive,
        /// when the stop marker arrives while stopping, or when the thread is aborted.
        /// </summary>
        void Receive()
        {
            Common.ThreadMonitor.LogThreadID(Thread.CurrentThread);
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                try
                {
                    if (_Stopping)
                    {
                        break;
                    }

                    //Get the ByteData from the received data 
                    int receivedLength = _Socket.ReceiveFrom(this._ReceiveBuffer, 0, this._ReceiveBuffer.Length, SocketFlags.None, ref ep);
                    if (receivedLength > 0)
                    {
                        IPEndPoint ipep = (IPEndPoint)ep;
                        // A single zero byte is the stop marker that Stop sends to free a blocked
                        // ReceiveFrom. It is never raised as data, and it ends the loop only while
                        // stopping and only when it came from a local address.
                        if ((receivedLength == 1) && (_ReceiveBuffer[0] == 0))
                        {
                            //check if this is sent from here while stopping then unblock the receive and stop thread
                            if (_Stopping && IPAddressListHelper.IsLocalIpAddress(ipep.Address))
                            {
                                if (_Socket.IsBound)
                                {
                                    _Socket.Shutdown(SocketShutdown.Both);
                                    SocketManager.Instance.UnregisterSocket(_Socket);
                                    _Socket.Close();
                                }
                                _Socket = null;
                                break;
                            }
                            continue;
                        }
                        // Each datagram is copied out because the next ReceiveFrom overwrites
                        // _ReceiveBuffer while handlers may still hold the array.
                        byte[] receivedBytes = new byte[receivedLength];

                        //Extract the bytes from the receive buffer
                        Buffer.BlockCopy(this._ReceiveBuffer, 0, receivedBytes, 0, receivedLength);

                        //triiger the event with the byte data that is inside the data member
                        this.OnReceivedDataEvent(receivedBytes);
                    }
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    // After an interrupt the socket is closed and the loop goes round again. The
                    // _Stopping check at the top then ends it when Stop caused the interrupt.
                    if (_Socket.IsBound)
                    {
                        _Socket.Shutdown(SocketShutdown.Both);
                        SocketManager.Instance.UnregisterSocket(_Socket);
                        _Socket.Close();
                    }
                    _Socket = null;
                    // this one will be thrown when Port is being Closed
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // The abort is raised again when this block ends, so the thread still
                    // terminates once the socket is closed.
                    if (_Socket.IsBound)
                    {
                        _Socket.Shutdown(SocketShutdown.Both);
                        SocketManager.Instance.UnregisterSocket(_Socket);
                        _Socket.Close();
                    }
                    _Socket = null;
                    //this one will be thrown when Port is being Closed
                }
                catch (Exception e)
                {
                    // Other errors are reported and the loop keeps receiving.
                    this.OnErrorDataEvent(e);
                }
            }
        }

        // trigger event handler
        void OnReceivedDataEvent(byte[] e)
        {
            if (ReceivedDataEvent != null)
            {
                ReceivedDataEvent(this, e);
            }
        }

        void OnSendDataEvent(byte[] e)
        {
            if (SendDataEvent != null)
            {
                SendDataEvent(this, e);
            }
        }

        /// <summary>
        /// Handlers get only the message text; the exception itself goes no further than the trace.
        /// </summary>
        void OnErrorDataEvent(Exception ex)
        {

            TraceLogFilter.Default.WriteLine(TraceLevel.Error, "UDP Client Exception {0}", ex.Message);
            if (ErrorDataEvent != null)
            {
                ErrorDataEvent(this, ex.Message);
            }
        }

        /// <summary>
        /// Disposing stops the receive thread through Close and Stop.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialising the Client with the local IP address and port
        /// Of the Client, which is the IP and port of the host to connect to
        /// note that the receiveBufferSize attribute is setting the allocated space
        /// for incoming UDP packets
        /// </summary>
        /// <param name="clientIPAddress"></param>
        /// <param name="clientPort"></param>
        /// <param name="receiveBufferSize"></param>
        public UDPClient(string threadName, IPAddress clientIPAddress, int clientPort, int receiveBufferSize)
            : base()
        {
            // The client address is both the send target and the multicast group joined below. The
            // socket binds to the same port on any local address.
            this._ThreadName = threadName;
            //Initilising the client end point
            this._ClientEndPoint = new IPEndPoint(clientIPAddress, clientPort);

            //Creat the UDP socket
            this._Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP);
            SocketManager.Instance.RegisterSocket(this._Socket);
            _LocalEndPoint = new IPEndPoint(IPAddress.Any, clientPort);


            // A negative size, such as the -1 from the shorter constructor, keeps the socket's
            // current receive buffer size. The managed buffer gets the same size.
            if (receiveBufferSize < 0)
            {
                receiveBufferSize = this._Socket.ReceiveBufferSize;
            }

            //Set the receive buffer to the specified size
            this._Socket.ReceiveBufferSize = receiveBufferSize;
            _ReceiveBuffer = new byte[receiveBufferSize];

            this._Socket.Blocking = true;
            // ReuseAddress must be set before Bind so that other sockets can bind the same port.
            this._Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

            this._Socket.Bind(this._LocalEndPoint); // bind the socket
            // Membership is added after Bind. IPAddress.Any lets the system pick the interface.
            this._Socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(clientIPAddress, IPAddress.Any));
            this._Socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 0xFF); // MaxValue is max TimeToLive
        }

        public UDPClient(string threadName, IPAddress clientIPAddress, int clientPort)
            : this(threadName, clientIPAddress, clientPort, -1) // -1 means use default receive buffer size
        {
        }
        /// <summary>
        /// Only the first call starts a thread; later calls do nothing. It is a background thread,
        /// so it never keeps the process alive.
        /// </summary>
        public void Listen()
        {
            if (_WorkingThread == null)
            {
                this._WorkingThread = new Thread(new ThreadStart(this.Receive));
                this._WorkingThread.IsBackground = true;
                this._WorkingThread.Name = _ThreadName;
                this._WorkingThread.Priority = ThreadPriority.AboveNormal;
                _WorkingThread.Start();
            }
        }

        public void Send(byte[] inArray)
        {
            int byteCount;
            byte[] sendBuf;
            // The lock serialises sends. Once stopping, sends are dropped silently. A null array
            // fails inside the try and is reported through ErrorDataEvent.
            lock (this)
            {
                //if we're stopping it is probably because we're trying to kill a thread which is trying to report
                //an error trying to send response from here
                if (_Stopping)
                {
                    return;
                }
                try
                {
                    //Send the data
                    byteCount = this._Socket.SendTo(inArray, 0, inArray.Length, SocketFlags.None, this._ClientEndPoint);

                    //if data has been sent successfully, send data out to the SendDataEvent
                    if (byteCount > 0)
                    {
                        // SendDataEvent receives a copy of the bytes actually sent, never the
                        // caller's array.
                        sendBuf = new byte[byteCount];

                        Buffer.BlockCopy(inArray, 0, sendBuf, 0, byteCount);

                        OnSendDataEvent(sendBuf);
                    }
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    // Interrupt and abort pass through so that a thread being stopped is not held
                    // up in error reporting.
                    throw;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    this.OnErrorDataEvent(ex);
                }//catch(Exception ex)
            }//lock...
        }//public void Send(byte[] inArray)

        public override void Close()
        {
            this.Stop();
        }
        /// <summary>
        /// One-shot: the first call sets _Stopping and later calls return at once. Setting the flag
        /// first makes Send drop data and lets the receive loop accept the stop marker.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (_Stopping)
                {
                    return;
                }
                _Stopping = true;
                if ((_WorkingThread != null) && (_Socket != null))
                {
                    if (_Socket.IsBound)
                    {
                        if (NetworkAvailabilityHandler.Instance.IsNetworkAvailable)
                        {
                            try
                            {
                                //Send termination command
                                byte[] stopArray = new byte[1];
                                // The marker goes to the group this socket joined, so it can reach
                                // the socket's own blocked ReceiveFrom. The 10 ms pause gives the
                                // loop time to close the socket before the thread is killed. Send
                                // errors are ignored.
                                this._Socket.SendTo(stopArray, 0, stopArray.Length, SocketFlags.None, this._ClientEndPoint);
                                Thread.Sleep(10);

                            }
                            catch
                            {
                            }
                        }
                        // When the network is down no marker is sent, and killing the thread alone
                        // ends the loop.
                        ThreadKiller.Kill(ref _WorkingThread);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.Publish(e);
            }
        }
    }
}
