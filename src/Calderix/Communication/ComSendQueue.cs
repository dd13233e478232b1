using System;
using System.Collections.Generic;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// The send queues of one node: a queue per device and priority. Take hands out High packages
    /// before Normal ones and serves the devices in turn, so one busy device does not hold up the
    /// others.
    /// </summary>
    internal class ComSendQueue
    {
        private Dictionary<int, Queue<ComSendJob>> high = new Dictionary<int, Queue<ComSendJob>>();
        private Dictionary<int, Queue<ComSendJob>> normal = new Dictionary<int, Queue<ComSendJob>>();
        private List<int> devices = new List<int>();
        private int next;
        private bool closed;
        private object lockObject = new object();

        public void Add(ComSendJob job)
        {
            lock (lockObject)
            {
                int deviceAddr = job.Package.DeviceAddr;
                Dictionary<int, Queue<ComSendJob>> queues = job.Package.Priority == CalteZaPriority.High ? high : normal;
                Queue<ComSendJob> queue;
                if (!queues.TryGetValue(deviceAddr, out queue))
                {
                    queue = new Queue<ComSendJob>();
                    queues[deviceAddr] = queue;
                }
                queue.Enqueue(job);
                if (!devices.Contains(deviceAddr))
                {
                    devices.Add(deviceAddr);
                }
                Monitor.PulseAll(lockObject);
            }
        }

        /// <summary>
        /// Waits for the next job; null once the queue is closed.
        /// </summary>
        public ComSendJob Take()
        {
            lock (lockObject)
            {
                while (!closed)
                {
                    ComSendJob job = takeFrom(high);
                    if (job == null)
                    {
                        job = takeFrom(normal);
                    }
                    if (job != null)
                    {
                        return job;
                    }
                    Monitor.Wait(lockObject);
                }
                return null;
            }
        }

        private ComSendJob takeFrom(Dictionary<int, Queue<ComSendJob>> queues)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                int index = (next + i) % devices.Count;
                Queue<ComSendJob> queue;
                if (queues.TryGetValue(devices[index], out queue) && queue.Count > 0)
                {
                    next = index + 1;
                    return queue.Dequeue();
                }
            }
            return null;
        }

        /// <summary>
        /// Takes every queued job that matches out of the queue and returns them.
        /// </summary>
        public List<ComSendJob> RemoveAll(Predicate<ComSendJob> match)
        {
            List<ComSendJob> removed = new List<ComSendJob>();
            lock (lockObject)
            {
                foreach (Dictionary<int, Queue<ComSendJob>> queues in new Dictionary<int, Queue<ComSendJob>>[] { high, normal })
                {
                    foreach (int deviceAddr in new List<int>(queues.Keys))
                    {
                        Queue<ComSendJob> kept = new Queue<ComSendJob>();
                        foreach (ComSendJob job in queues[deviceAddr])
                        {
                            if (match(job))
                            {
                                removed.Add(job);
                            }
                            else
                            {
                                kept.Enqueue(job);
                            }
                        }
                        queues[deviceAddr] = kept;
                    }
                }
            }
            return removed;
        }

        /// <summary>
        /// Ends Take for good and returns the jobs still queued.
        /// </summary>
        public List<ComSendJob> Close()
        {
            List<ComSendJob> removed = RemoveAll(delegate (ComSendJob job) { return true; });
            lock (lockObject)
            {
                closed = true;
                Monitor.PulseAll(lockObject);
            }
            return removed;
        }
    }
}
