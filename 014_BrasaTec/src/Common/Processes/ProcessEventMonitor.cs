/*
 * Reports process starts and exits in one of two ways. Where WMI events are available, two
 * watchers listen for creation and deletion of Win32_Process instances, and each arrival is turned
 * into a ProcessEvent raised through CreateOnChange or DeleteOnChange. On Windows versions below 6
 * or under Mono, a periodic timer instead raises TimerOnChange with no details, so subscribers
 * must rescan on their own. The timer starts in the constructor, but the watchers deliver nothing
 * until Start is called. Stop halts whichever mechanism exists, and the finalizer calls Stop and
 * then detaches the handlers.
 */
namespace BrasaTec.Common.Processes
{
   using System;
   using System.Management;
   using System.Timers;

   public class ProcessEventMonitor
   {
      /// <summary>
      /// Set only in the WMI branch and null in timer mode, which is why every use checks for null.
      /// </summary>
      private readonly ManagementEventWatcher _watcherCreate;
      private readonly ManagementEventWatcher _watcherDelete;
      /// <summary>
      /// Set only in the timer branch and null when the WMI watchers are used.
      /// </summary>
      private readonly Timer _watchTimer;

      /// <summary>
      /// intervalSeconds becomes the polling interval of both WMI queries, so a value of 1 gives
      /// one-second granularity. The timer branch ignores it and always ticks every 5000 ms.
      /// </summary>
      public ProcessEventMonitor(int intervalSeconds = 1)
      {
         if (Environment.OSVersion.Version.Major < 6 || Machine.Arch.IsRunningOnMono) // no WMI events under Mono: the timer
         {
            _watchTimer = new Timer();
            _watchTimer.Interval = 5000;
            _watchTimer.Elapsed += WatchTimerOnTick;
            _watchTimer.Start();
         }
         else
         {
            var queryCreate = new WqlEventQuery("__InstanceCreationEvent",
               new TimeSpan(0, 0, intervalSeconds),
               "TargetInstance ISA 'Win32_Process'");
            var queryDelete = new WqlEventQuery("__InstanceDeletionEvent",
               new TimeSpan(0, 0, intervalSeconds),
               "TargetInstance ISA 'Win32_Process'");

            _watcherCreate = new ManagementEventWatcher();
            _watcherCreate.EventArrived += WatcherCreateOnEventArrived;
            _watcherCreate.Query = queryCreate;

            _watcherDelete = new ManagementEventWatcher();
            _watcherDelete.EventArrived += WatcherDeleteOnEventArrived;
            _watcherDelete.Query = queryDelete;
         }
      }

      /// <summary>
      /// Each unsubscribe sits in its own empty catch, so a failure in one does not skip the
      /// others.
      /// </summary>
      ~ProcessEventMonitor()
      {
         Stop();
         if (_watchTimer != null)
         {
            try { _watchTimer.Elapsed -= WatchTimerOnTick; }
            catch { }
         }
         if (_watcherCreate != null)
         {
            try { _watcherCreate.EventArrived -= WatcherCreateOnEventArrived; }
            catch { }
         }
         if (_watcherDelete != null)
         {
            try { _watcherDelete.EventArrived -= WatcherDeleteOnEventArrived; }
            catch { }
         }
      }

      public event Action TimerOnChange;

      public event Action<ProcessEvent> CreateOnChange;

      public event Action<ProcessEvent> DeleteOnChange;

      /// <summary>
      /// Raises the event only when it has at least one subscriber. The method is public, so
      /// callers can also raise it directly.
      /// </summary>
      public void CreateNotifyStateChanged(ProcessEvent obj)
      {
         if (CreateOnChange != null)
            CreateOnChange(obj);
      }

      public void DeleteNotifyStateChanged(ProcessEvent obj)
      {
         if (DeleteOnChange != null)
            DeleteOnChange(obj);
      }

      public void Start()
      {
         if (_watcherCreate != null)
            _watcherCreate.Start();
         if (_watcherDelete != null)
            _watcherDelete.Start();
         if (_watchTimer != null)
            _watchTimer.Start();
      }

      public void Stop()
      {
         if (_watcherCreate != null)
            _watcherCreate.Stop();
         if (_watcherDelete != null)
            _watcherDelete.Stop();
         if (_watchTimer != null)
            _watchTimer.Stop();
      }

      private void WatchTimerOnTick(object sender, EventArgs e)
      {
         if (TimerOnChange != null)
            TimerOnChange();
      }

      /// <summary>
      /// ProcessId arrives from WMI boxed as an unsigned 32-bit value. It is unboxed as uint and
      /// then converted, because unboxing straight to int would throw InvalidCastException.
      /// </summary>
      private void WatcherCreateOnEventArrived(object sender, EventArrivedEventArgs ev)
      {
         var instance = (ManagementBaseObject)ev.NewEvent["TargetInstance"];
         var pid = (int)((uint)instance["ProcessId"]);
         var nam = (string)instance["Name"];
         var path = (string)instance["ExecutablePath"];

         var msg = new ProcessEvent
         {
            EventType = ProcessEventType.Creation,
            Id = pid,
            Name = nam,
            ExecutablePath = path
         };

         CreateNotifyStateChanged(msg);
      }

      /// <summary>
      /// Mirrors the creation handler. For a deletion event, TargetInstance holds the last state of
      /// the process that ended.
      /// </summary>
      private void WatcherDeleteOnEventArrived(object sender, EventArrivedEventArgs ev)
      {
         var instance = (ManagementBaseObject)ev.NewEvent["TargetInstance"];
         var pid = (int)((uint)instance["ProcessId"]);
         var nam = (string)instance["Name"];
         var path = (string)instance["ExecutablePath"];

         var msg = new ProcessEvent
         {
            EventType = ProcessEventType.Deletion,
            Id = pid,
            Name = nam,
            ExecutablePath = path
         };

         DeleteNotifyStateChanged(msg);
      }
   }
}
