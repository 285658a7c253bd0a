using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.CommandQueue
{
    /// <summary>
    /// Runs the accepted commands one by one on its own background thread.
    /// </summary>
    public class CommandQueue : IDisposable
    {
        private readonly Queue<QueuedCommand> _Queue = new Queue<QueuedCommand>();
        private readonly Thread _Thread;
        private bool _Enabled;
        private bool _Disposed;

        /// <summary>
        /// Creates the queue and starts its thread, named after the queue.
        /// </summary>
        public CommandQueue(string name)
        {
            _Thread = new Thread(new ThreadStart(Run));
            _Thread.Name = name;
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        /// <summary>
        /// Whether the queue accepts commands.
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// True when called on the queue's own thread.
        /// </summary>
        public bool OnDequeueThread
        {
            get { return Thread.CurrentThread == _Thread; }
        }

        /// <summary>
        /// Queues the command without waiting for it.
        /// </summary>
        public void Accept(ICommand command)
        {
            Enqueue(new QueuedCommand(command));
        }

        /// <summary>
        /// Queues the command, waits for it and returns its result; its exception is thrown here with its stack trace.
        /// </summary>
        public object AcceptAndWaitForResult(ICommand command)
        {
            QueuedCommand queued = new QueuedCommand(command);
            using (queued.Done = new ManualResetEvent(false))
            {
                Enqueue(queued);
                queued.Done.WaitOne();
            }
            if (queued.Exception != null)
            {
                queued.Exception.Throw();
            }
            return queued.Result;
        }

        /// <summary>
        /// Stops the queue's thread after the commands already queued.
        /// </summary>
        public void Dispose()
        {
            lock (_Queue)
            {
                _Enabled = false;
                _Disposed = true;
                Monitor.PulseAll(_Queue);
            }
        }

        private void Enqueue(QueuedCommand queued)
        {
            lock (_Queue)
            {
                if (!_Enabled)
                {
                    throw new InvalidOperationException(string.Format("Command queue {0} is not enabled", _Thread.Name));
                }
                _Queue.Enqueue(queued);
                Monitor.Pulse(_Queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                QueuedCommand queued;
                lock (_Queue)
                {
                    while (_Queue.Count == 0)
                    {
                        if (_Disposed)
                        {
                            return;
                        }
                        Monitor.Wait(_Queue);
                    }
                    queued = _Queue.Dequeue();
                }
                try
                {
                    queued.Result = queued.Command.Execute();
                }
                catch (Exception ex)
                {
                    queued.Exception = ExceptionDispatchInfo.Capture(ex);
                    if (queued.Done == null)
                    {
                        ExceptionManager.Publish(ex);
                    }
                }
                if (queued.Done != null)
                {
                    queued.Done.Set();
                }
            }
        }

        private class QueuedCommand
        {
            public ICommand Command;
            public object Result;
            public ExceptionDispatchInfo Exception;
            public ManualResetEvent Done;

            public QueuedCommand(ICommand command)
            {
                Command = command;
            }
        }
    }
}
