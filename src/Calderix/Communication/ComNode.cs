using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// One communication node. Its send thread takes the packages queued for it, one at a time:
    /// transmit sends the frame, and the thread waits on lockObject for the answer until the
    /// package's timeout plus the node's TimeoutOffset has passed. The derived node calls
    /// acknowledge when the answer arrives and then pulses lockObject. Without an answer the
    /// package is transmitted again until its attempts are used up, and is then canceled.
    /// </summary>
    public class ComNode
    {
        protected IComProvider provider;
        protected ComNodeInfo comNodeInfo;

        /// <summary>The package waiting for its answer; null between packages.</summary>
        protected DataPackage currentPackage;

        /// <summary>Measures the answer time of the current package.</summary>
        protected Stopwatch time = new Stopwatch();

        /// <summary>True while a transmitted package waits for its answer.</summary>
        protected volatile bool idle;

        /// <summary>The send thread waits on it for the answer; pulse it after acknowledge.</summary>
        protected object lockObject = new object();

        private ComSendQueue queue = new ComSendQueue();
        private Thread sendThread;
        private ComSendJob currentJob;
        private ComSendJob acknowledgedJob;

        /// <summary>Raised on the node's receive thread with the answer's data and time.</summary>
        internal event Action<ComNode, ComSendJob, byte[], int> Acknowledged;

        /// <summary>Raised on the send thread when a package got no answer.</summary>
        internal event Action<ComNode, ComSendJob> Canceled;

        /// <summary>Raised when two devices answer under one address.</summary>
        internal event Action<ComNode, int> Collision;

        internal ComNode(IComProvider provider, ComNodeInfo info)
        {
            this.provider = provider;
            this.comNodeInfo = info;
        }

        public ComNodeInfo Info
        {
            get { return comNodeInfo; }
        }

        /// <summary>
        /// Starts the send thread; derived nodes call it at the end of their constructor.
        /// </summary>
        protected void startThread()
        {
            sendThread = new Thread(sendThreadLoop);
            sendThread.Name = String.Format("ComNode {0} {1}", comNodeInfo.Plugin, comNodeInfo.Name);
            sendThread.IsBackground = true;
            sendThread.Start();
        }

        /// <summary>
        /// Queues a package for this node.
        /// </summary>
        internal void Enqueue(ComSendJob job)
        {
            queue.Add(job);
        }

        /// <summary>
        /// Takes matching packages out of the queue (the package in flight stays).
        /// </summary>
        internal List<ComSendJob> Dequeue(Predicate<ComSendJob> match)
        {
            return queue.RemoveAll(match);
        }

        /// <summary>
        /// Ends the send thread; the packages still queued are canceled.
        /// </summary>
        internal void Stop()
        {
            foreach (ComSendJob job in queue.Close())
            {
                emitCanceled(job);
            }
            stopped();
        }

        /// <summary>
        /// Called once the node has been taken out of use, to release its link.
        /// </summary>
        protected virtual void stopped()
        {
        }

        private void sendThreadLoop()
        {
            while (true)
            {
                ComSendJob job = queue.Take();
                if (job == null)
                {
                    return;
                }
                bool answered = false;
                // A scan is asked on every node even when another node has answered it: a second
                // answer is a collision.
                for (int attempt = 0; attempt < job.Attempts && !answered && (!job.Done || job.Kind == ComSendJob.JobKind.Query); attempt++)
                {
                    if (!comNodeInfo.Active)
                    {
                        break;
                    }
                    lock (lockObject)
                    {
                        currentJob = job;
                        currentPackage = job.Package;
                        time.Reset();
                        time.Start();
                        idle = true;
                        if (transmit(job.Package))
                        {
                            int timeout = job.Package.timeout + comNodeInfo.TimeoutOffset;
                            Stopwatch waited = Stopwatch.StartNew();
                            while (acknowledgedJob != job)
                            {
                                long left = timeout - waited.ElapsedMilliseconds;
                                if (left <= 0)
                                {
                                    break;
                                }
                                Monitor.Wait(lockObject, (int)left);
                            }
                        }
                        answered = acknowledgedJob == job;
                        currentPackage = null;
                        currentJob = null;
                        idle = false;
                    }
                }
                if (!answered)
                {
                    emitCanceled(job);
                }
            }
        }

        private void emitCanceled(ComSendJob job)
        {
            Action<ComNode, ComSendJob> handler = Canceled;
            if (handler != null)
            {
                handler(this, job);
            }
        }

        /// <summary>
        /// Reports the answer to dp, the package in flight. Answers to any other package are
        /// ignored.
        /// </summary>
        protected void acknowledge(DataPackage dp, byte[] receivedBytes, int responseTime)
        {
            ComSendJob job = currentJob;
            if (job == null || dp == null || job.Package != dp || acknowledgedJob == job)
            {
                return;
            }
            acknowledgedJob = job;
            Action<ComNode, ComSendJob, byte[], int> handler = Acknowledged;
            if (handler != null)
            {
                handler(this, job, receivedBytes, responseTime);
            }
        }

        /// <summary>
        /// Reports that more than one device answers under addr.
        /// </summary>
        protected void emitCollision(int addr)
        {
            Action<ComNode, int> handler = Collision;
            if (handler != null)
            {
                handler(this, addr);
            }
        }

        /// <summary>
        /// Sends the package's frame; false when the link is down.
        /// </summary>
        protected virtual bool transmit(DataPackage package)
        {
            return false;
        }

        /// <summary>
        /// Communication as a whole was closed: the node stops carrying traffic.
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// Communication as a whole was opened: the node carries traffic when enabled.
        /// </summary>
        public virtual void Open()
        {
        }
    }
}
