/*
 * Wraps a Joob client lock as the Joob_Lock WMI class and reads every property live from the
 * wrapped lock. Instances come from NodeInfo.LoadQueuedLocks, which wraps and publishes each
 * queued lock, or from WMI binding by id through the current context. When the wrapped lock is
 * null, each property falls back to an empty string, zero or the default date.
 */
using System;
using System.Management;
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class LockInfo
    {
        public const string WMI_ClassName = "Joob_Lock";
        private Lock _embedded;

        public LockInfo(Lock lck)
        {
            this._embedded = lck;
        }

        /// <summary>
        /// Rebuilds an instance from its key. If there is no current context or the id does not
        /// parse, the wrapped lock stays null and every property reads its fallback.
        /// </summary>
        [ManagementBind]
        public LockInfo([ManagementName("Id")] string id)
        {
            ObjectId lckId;
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                if (ObjectId.TryParse(id, out lckId))
                {
                    this._embedded = context.GetObject<Lock>(lckId);
                }
            }
        }

        [ManagementKey]
        public string Id
        {
            get { return _embedded != null ? _embedded.ObjectId.ToString() : string.Empty; }
        }

        [ManagementProbe]
        public string Duration
        {
            get { return _embedded != null ? _embedded.Duration.ToString() : string.Empty; }
        }

        [ManagementProbe]
        public uint ElapsedTime
        {
            // TotalMilliseconds is the whole span in milliseconds;
            // 1.5 seconds reads as 1500.
            get { return _embedded != null ? (uint)_embedded.ElapsedTime.TotalMilliseconds : 0; }
        }

        [ManagementProbe]
        public string Kind
        {
            get { return _embedded != null ? _embedded.Kind.ToString() : string.Empty; }
        }

        [ManagementProbe]
        [ManagementReference(Type=ProcessInfo.WMI_ClassName)]
        public string LockedBy
        {
            // Returns the locking session's WMI path text from ProcessInfo.ToString, for example
            // Joob_Process.Id="7". The reference attribute ties that text to the Joob_Process
            // class.
            get { return _embedded != null ? new ProcessInfo(_embedded.LockedBy).ToString() : string.Empty; }
        }

        [ManagementProbe]
        public DateTime RequestTime
        {
            // Without a lock this reads as default(DateTime), not null, because the WMI property
            // is a value type.
            get { return _embedded != null ? _embedded.RequestTime : default(DateTime); }
        }

        [ManagementProbe]
        [ManagementReference(Type = ProcessInfo.WMI_ClassName)]
        public string RequestedBy
        {
            // Built the same way as LockedBy, but from the session that requested the lock.
            get { return _embedded != null ? new ProcessInfo(_embedded.RequestedBy).ToString() : string.Empty; }
        }

        [ManagementProbe]
        public string Type
        {
            get { return _embedded != null ? _embedded.Type.ToString() : string.Empty; }
        }

        [ManagementProbe]
        public uint WaitTime
        {
            // Total milliseconds as in ElapsedTime, the whole wait.
            get { return _embedded != null ? (uint)_embedded.WaitTime.TotalMilliseconds : 0; }
        }
        [ManagementProbe]
        public string TargetObjectId
        {
            get { return _embedded != null ? _embedded.Target.ObjectId.ToString() : string.Empty; }
        }

        public override string ToString()
        {
            // Produces the WMI object path text that other classes embed as references, for
            // example Joob_Lock.Id="12" for an id text of "12".
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, Id);
        }
    }
}
