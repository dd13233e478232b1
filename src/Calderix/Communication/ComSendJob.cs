namespace Calderix.Communication
{
    /// <summary>
    /// One package on its way through CalderixCom. A package for a device whose node is not
    /// known goes to every active node; Copies counts the nodes that still hold it.
    /// </summary>
    internal class ComSendJob
    {
        /// <summary>What the answer is for: a caller's send, a device scan or a monitoring ping.</summary>
        public enum JobKind
        {
            Data,
            Query,
            Ping,
        }

        private DataPackage package;
        private JobKind kind;
        private int attempts;

        /// <summary>Nodes that have the job queued or in flight.</summary>
        public int Copies;

        /// <summary>Answered (by the node in AnsweredBy) or canceled.</summary>
        public bool Done;

        public ComNode AnsweredBy;

        /// <summary>The device whose Pending count includes this job; null when not counted.</summary>
        public ComDevice Device;

        public ComSendJob(DataPackage package, JobKind kind, int attempts)
        {
            this.package = package;
            this.kind = kind;
            this.attempts = attempts;
        }

        public DataPackage Package
        {
            get { return package; }
        }

        public JobKind Kind
        {
            get { return kind; }
        }

        /// <summary>
        /// How often the package is transmitted before it counts as canceled (1 + retries).
        /// </summary>
        public int Attempts
        {
            get { return attempts; }
        }
    }
}
