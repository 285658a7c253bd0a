using System;

namespace Torrimex.Navsuite.RadarServer
{
    /// <summary>
    /// In order for this singleton to be created as a DotNetRemoting singleton list, it needs to
    /// abide by the following rules:
    /// 
    /// All methods should be thread-safe.
    /// All methods should cause no side-effects in other threads (such as non-thread-safe shared access of data).
    /// 
    /// The way this is achieved is by limiting the public interface of the singleton to a synchronized command queue,
    /// whose thread serializes access.
    /// </summary>
    public class RadarServerSingleton
    {
        private static RadarServerSingleton _Instance;
        private CommandQueue.CommandQueue _CommandQueue;
        public static RadarServerSingleton Instance
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _Instance; }
        }

        /// <summary>
        /// The static constructor runs once. The registry is marked Instantiating before
        /// construction and Instantiated after it, so a partly built instance can be told apart.
        /// </summary>
        static RadarServerSingleton()
        {
            SingletonManagement.SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, SingletonManagement.InstantiationState.Instantiating);
            _Instance = new RadarServerSingleton();
            SingletonManagement.SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, SingletonManagement.InstantiationState.Instantiated);
        }

        /// <summary>
        /// Construction demands that callers carry the strong name with this public key.
        /// </summary>
        [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.Demand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0")]
        private RadarServerSingleton()
        {
            _CommandQueue = new CommandQueue.CommandQueue("RadarServer");
            // The queue is enabled at construction, so commands are accepted as soon as Instance
            // is read.
            _CommandQueue.Enabled = true;
        }

        public void Shutdown()
        {
            // The same lock guards the Enabled getter, so a reader never sees the queue between
            // disable and null.
            lock (this)
            {
                SingletonManagement.SingletonRegistry.SetInstantiationState(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, SingletonManagement.InstantiationState.Stopping);
                _CommandQueue.Enabled = false;
                _CommandQueue.Dispose();
                // After this, Enabled reports false. The other members use the queue without a
                // null check, so callers should test Enabled first.
                _CommandQueue = null;
            }
        }
        public bool Enabled
        {
            get 
            {
                bool enabled;
                lock (this)
                {
                    enabled = (_CommandQueue != null) && _CommandQueue.Enabled;
                }
                return enabled; 
            }
        }
        public bool OnDequeueThread { get { return _CommandQueue.OnDequeueThread; } } //intended to be used in instances to know whether to run straight away or go via BeginExecuteCommand

        /// <summary>
        /// No result is returned. On the dequeue thread the command runs inline, so its own
        /// exceptions surface here.
        /// </summary>
        public void BeginExecuteCommand(CommandQueue.ICommand command)
        {
            try
            {
                if (_CommandQueue.OnDequeueThread)
                {
                    command.Execute(); //if already on the dequeue thread then avoid queue for efficiency and to avoid lock up
                }
                else
                {
                    _CommandQueue.Accept(command);
                }
            }
            catch (Exception e)
            {
                // Non-serializable exceptions are wrapped so they can be passed back to a remoting
                // caller.
                if (e.GetType().IsSerializable)
                {
                    throw e;
                }
                else
                {
                    throw new ServerCommon.SerializableException(e);
                }
            }
        }
        /// <summary>
        /// Waits for the command's result unless already on the dequeue thread, where the command
        /// runs inline.
        /// </summary>
        public object ExecuteCommand(CommandQueue.ICommand command)
        {
            try
            {
                if (_CommandQueue.OnDequeueThread)
                {
                    return command.Execute(); //if already on the dequeue thread then avoid queue for efficiency and to avoid lock up
                }
                else
                {
                    return _CommandQueue.AcceptAndWaitForResult(command);
                }
            }
            catch (Exception e)
            {
                if (e.GetType().IsSerializable)
                {
                    throw e;
                }
                else
                {
                    throw new ServerCommon.SerializableException(e);
                }
            }
        }

        /// <summary>
        /// The command path never throws here: a failure returns null and sets exceptionThrown. A
        /// command may return null itself, so check exceptionThrown, not the result.
        /// </summary>
        public object TryExecuteCommand(CommandQueue.ICommand command, out Exception exceptionThrown)
        {
            try
            {
                // Set first so the out parameter is assigned on success; the catch overwrites it.
                exceptionThrown = null;
                if (_CommandQueue.OnDequeueThread)
                {
                    return command.Execute(); //if already on the dequeue thread then avoid queue for efficiency and to avoid lock up
                }
                else
                {
                    return _CommandQueue.AcceptAndWaitForResult(command);
                }
            }
            catch (Exception e)
            {
                if (e.GetType().IsSerializable)
                {
                    exceptionThrown = e;
                }
                else
                {
                    exceptionThrown = new ServerCommon.SerializableException(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Same pattern as TryExecuteCommand, but without a result.
        /// </summary>
        public void TryBeginExecuteCommand(CommandQueue.ICommand command, out Exception exceptionThrown)
        {
            try
            {
                exceptionThrown = null;
                if (_CommandQueue.OnDequeueThread)
                {
                    command.Execute(); //if already on the dequeue thread then avoid queue for efficiency and to avoid lock up
                }
                else
                {
                    _CommandQueue.Accept(command);
                }
            }
            catch (Exception e)
            {
                if (e.GetType().IsSerializable)
                {
                    exceptionThrown = e;
                }
                else
                {
                    exceptionThrown = new ServerCommon.SerializableException(e);
                }
            }
        }
    }
}
