using System.Collections.Generic;
using System.Net.Sockets;

namespace Torrimex.Toolkit.NetworkTools
{
    /// <summary>
    /// Keeps the set of the process's open sockets.
    /// </summary>
    public class SocketManager
    {
        private static readonly SocketManager _Instance = new SocketManager();

        private readonly List<Socket> _Sockets = new List<Socket>();

        private SocketManager()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static SocketManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Adds an opened socket to the set.
        /// </summary>
        public void RegisterSocket(Socket socket)
        {
            lock (_Sockets)
            {
                if (!_Sockets.Contains(socket))
                {
                    _Sockets.Add(socket);
                }
            }
        }

        /// <summary>
        /// Removes a closed socket from the set.
        /// </summary>
        public void UnregisterSocket(Socket socket)
        {
            lock (_Sockets)
            {
                _Sockets.Remove(socket);
            }
        }
    }
}
