/*
 * Sorts names in natural order, and runs user tasks one at a time on a background worker while a
 * bound list shows each task's state. Each task item raises PropertyChanged when its state
 * changes. The queue controller passes every state change through a synchronization context, so
 * those events fire on the thread that owns the bound list. Tasks queued together share a batch
 * id, and a batch can require its first task to succeed before the others run. Two 7-Zip extract
 * callbacks send extracted entries either to one file on disk or to streams the caller supplies,
 * one per archive index.
 */
using SevenZipExtractor;
using BrasaTec.NetworkGraph;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using MultiServiceManager;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
namespace BrasaTec
{
  /// <summary>
  /// Compares strings by splitting them into digit runs and non-digit runs, so "file2" sorts before
  /// "file10". Digit runs compare by numeric value and text runs compare case-insensitively in the
  /// invariant culture.
  /// </summary>
  sealed class NaturalStringComparer : IComparer<string>
  {
    /// <summary>
    /// Callers use the shared Instance instead of constructing the comparer.
    /// </summary>
    private NaturalStringComparer()
    {}
    public int Compare(string x, string y)
    {
      if (ReferenceEquals(x, y))
      {
        return 0;
      }

      // A null sorts before any non-null string, and two nulls compare equal through the reference
      // check above.
      if (x == null)
      {
        return -1;
      }

      if (y == null)
      {
        return 1;
      }

      int xIndex = 0;
      int yIndex = 0;
      while (xIndex < x.Length && yIndex < y.Length)
      {
        // CompareNumberRuns moves both indexes past their digit runs, so after equal numbers the
        // loop carries on with the text that follows.
        if (char.IsDigit(x[xIndex]) && char.IsDigit(y[yIndex]))
        {
          int numberComparison = CompareNumberRuns(x, ref xIndex,
                                                   y, ref yIndex);
          if (numberComparison != 0)
          {
            return numberComparison;
          }

          continue;
        }

        // The runs can differ in kind. For "1a" against "ab", x has a text run of length 0, so the
        // zero-length compare returns 0 and the length check below ranks x first.
        int xStart = xIndex;
        int yStart = yIndex;
        while (xIndex < x.Length && !char.IsDigit(x[xIndex]))
        {
          xIndex += 1;
        }

        while (yIndex < y.Length && !char.IsDigit(y[yIndex]))
        {
          yIndex += 1;
        }

        int xLength = xIndex - xStart;
        int yLength = yIndex - yStart;
        int minimumLength = Math.Min(xLength, yLength);
        int textComparison = string.Compare(x,
                                            xStart,
                                            y,
                                            yStart,
                                            minimumLength,
                                            StringComparison.InvariantCultureIgnoreCase);
        if (textComparison != 0)
        {
          return textComparison;
        }

        // When one text run is a prefix of the other, the shorter run sorts first, so "a1" comes
        // before "ab".
        if (xLength != yLength)
        {
          return xLength.CompareTo(yLength);
        }
      }

      // The string with characters left after the loop sorts last ("file" before "file1"). Because
      // leading zeros are ignored, "a007" and "a7" compare as equal.
      return (x.Length - xIndex).CompareTo(y.Length - yIndex);
    }

    /// <summary>
    /// Compares two digit runs without parsing them, so runs of any length cannot overflow. The
    /// count of significant digits decides first ("10" beats "9" because it has 2 digits against
    /// 1). Equal counts fall back to comparing digit by digit.
    /// </summary>
    private static int CompareNumberRuns(string x,
                                         ref int xIndex,
                                         string y,
                                         ref int yIndex)
    {
      int xEnd = xIndex;
      int yEnd = yIndex;
      while (xEnd < x.Length && char.IsDigit(x[xEnd]))
      {
        xEnd += 1;
      }

      while (yEnd < y.Length && char.IsDigit(y[yEnd]))
      {
        yEnd += 1;
      }

      int xValueStart = xIndex;
      int yValueStart = yIndex;
      // Leading zeros are skipped, so "007" and "7" both have one significant digit. A run of only
      // zeros has length 0.
      while (xValueStart < xEnd && x[xValueStart] == '0')
      {
        xValueStart += 1;
      }

      while (yValueStart < yEnd && y[yValueStart] == '0')
      {
        yValueStart += 1;
      }

      int xLength = xEnd - xValueStart;
      int yLength = yEnd - yValueStart;
      int comparison = xLength.CompareTo(yLength);
      if (comparison == 0)
      {
        for (int offset = 0; offset < xLength; offset += 1)
        {
          comparison = x[xValueStart + offset]
                         .CompareTo(y[yValueStart + offset]);
          if (comparison != 0)
          {
            break;
          }
        }
      }

      // Both indexes always end past their whole run, whatever the result.
      xIndex = xEnd;
      yIndex = yEnd;
      return comparison;
    }

    internal static readonly NaturalStringComparer Instance =
      new NaturalStringComparer();
  }

  /// <summary>
  /// One unit of queued work. Its setters are internal, so only the queue controller changes
  /// status, times, progress and error, and each change raises PropertyChanged for the bound list.
  /// </summary>
  sealed class MultiSystemTaskItem : INotifyPropertyChanged
  {
    private MultiSystemTaskStatus status;
    private DateTime? started;
    private DateTime? completed;

    /// <summary>
    /// Wraps work that takes no arguments. It ignores progress and the token, so cancelling it only
    /// takes effect if the queue has not started it yet.
    /// </summary>
    public MultiSystemTaskItem(string operation,
                               string serviceName,
                               string path,
                               Action work)
      : this(operation,
             serviceName,
             path,
             (Action<Action<string>, CancellationToken>)delegate
             {
               work();
             })
    {}

    /// <summary>
    /// Wraps work that reports progress but never sees the cancellation token.
    /// </summary>
    public MultiSystemTaskItem(string operation,
                               string serviceName,
                               string path,
                               Action<Action<string>> work)
      : this(operation,
             serviceName,
             path,
             (Action<Action<string>, CancellationToken>)delegate(
                 Action<string> progress,
                 CancellationToken cancellationToken)
             {
               work(progress);
             })
    {}

    private string error = string.Empty;
    private string progress = string.Empty;

    /// <summary>
    /// Each item owns its own token source. Cancel on the controller signals it, and running work
    /// can only stop early if it watches the token.
    /// </summary>
    internal CancellationTokenSource Cancellation { get; } =
      new CancellationTokenSource();

    /// <summary>
    /// A null work delegate is rejected here, and every item starts as Queued.
    /// </summary>
    public MultiSystemTaskItem(string operation,
                               string serviceName,
                               string path,
                               Action<Action<string>, CancellationToken> work)
    {
      Operation = operation;
      ServiceName = serviceName;
      Path = path;
      Work = work ??
             throw new ArgumentNullException(nameof(work));
      status = MultiSystemTaskStatus.Queued;
    }

    public string Operation { get; }
    public string ServiceName { get; }
    public string Path { get; }

    public MultiSystemTaskStatus Status
    {
      get => status;
      internal set
      {
        status = value;
        OnPropertyChanged(nameof(Status));
      }
    }

    public DateTime? Started
    {
      get => started;
      internal set
      {
        started = value;
        OnPropertyChanged(nameof(Started));
      }
    }

    public DateTime? Completed
    {
      get => completed;
      internal set
      {
        completed = value;
        OnPropertyChanged(nameof(Completed));
      }
    }

    public string Error
    {
      get => error;
      internal set
      {
        error = value;
        OnPropertyChanged(nameof(Error));
      }
    }

    public string Progress
    {
      get => progress;
      internal set
      {
        progress = value;
        OnPropertyChanged(nameof(Progress));
      }
    }

    internal Action<Action<string>, CancellationToken> Work { get; }
    /// <summary>
    /// All items from one Enqueue call share a batch id. RequireFirstTaskSuccess is true only on
    /// the first item of a batch queued with that option.
    /// </summary>
    internal Guid BatchId { get; set; }
    internal bool RequireFirstTaskSuccess { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this,
                              new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>
  /// Runs queued items one after another on a BackgroundWorker. Items is the displayed history, and
  /// pending holds the items still waiting to run. syncRoot guards both, and the private pending
  /// helpers expect the caller to hold it already.
  /// </summary>
  sealed class TaskQueueController : IDisposable
  {
    private readonly SynchronizationContext synchronizationContext;
    private readonly Queue<MultiSystemTaskItem> pending =
      new Queue<MultiSystemTaskItem>();
    private readonly object syncRoot = new object();
    private readonly BackgroundWorker worker = new BackgroundWorker();

    public BindingList<MultiSystemTaskItem> Items { get; } =
      new BindingList<MultiSystemTaskItem>();

    public TaskQueueController(SynchronizationContext synchronizationContext =
                                 null)
    {
      // If no context is passed, the one current at construction is captured. If that is null too,
      // Update runs changes directly on the worker thread.
      this.synchronizationContext = synchronizationContext ??
                                    SynchronizationContext.Current;
      worker.DoWork += WorkerOnDoWork;
      worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
    }

    public bool IsBusy => worker.IsBusy;

    /// <summary>
    /// An empty list reports false, so "all succeeded" never holds vacuously.
    /// </summary>
    public bool AllItemsSucceeded
    {
      get
      {
        lock (syncRoot)
        {
          return Items.Count > 0 && Items.All(item => item.Status ==
                                              MultiSystemTaskStatus.Succeeded);
        }
      }
    }

    public event EventHandler QueueCompleted;

    /// <summary>
    /// The token is signalled first so running work can see it right away. Queued items are marked
    /// Cancelled at once. A running item is marked Cancelled only if its work throws
    /// OperationCanceledException. Cancelling a batch's gating first item also cancels the rest of
    /// that batch still pending.
    /// </summary>
    public void Cancel(MultiSystemTaskItem item)
    {
      item.Cancellation.Cancel();
      Update(() =>
             {
               lock (syncRoot)
               {
                 RemovePending(item);
                 if (item.Status == MultiSystemTaskStatus.Queued)
                 {
                   MarkCancelled(item);
                 }

                 if (item.RequireFirstTaskSuccess)
                 {
                   CancelPendingBatch(item.BatchId);
                 }
               }
             });
    }

    public void CancelAll()
    {
      MultiSystemTaskItem[] activeItems;
      // The active items are copied under the lock before the loop, because each Cancel takes the
      // lock again inside Update and changes statuses.
      lock (syncRoot)
      {
        activeItems = Items.Where(item => item.Status == MultiSystemTaskStatus.Queued ||
                                          item.Status == MultiSystemTaskStatus.Running)
                           .ToArray();
      }

      foreach (MultiSystemTaskItem item in activeItems)
      {
        Cancel(item);
      }
    }

    /// <summary>
    /// Queue has no remove-by-item method, so the queue is rebuilt without the item and the order
    /// of the others is kept.
    /// </summary>
    private void RemovePending(MultiSystemTaskItem item)
    {
      Queue<MultiSystemTaskItem> kept = new Queue<MultiSystemTaskItem>();
      while (pending.Count > 0)
      {
        MultiSystemTaskItem candidate = pending.Dequeue();
        if (!ReferenceEquals(candidate, item))
        {
          kept.Enqueue(candidate);
        }
      }

      while (kept.Count > 0)
      {
        pending.Enqueue(kept.Dequeue());
      }
    }

    private static void MarkCancelled(MultiSystemTaskItem item)
    {
      item.Error = "Cancelled";
      item.Status = MultiSystemTaskStatus.Cancelled;
      item.Completed = DateTime.Now;
    }

    /// <summary>
    /// Only items still in pending are affected. An item of the batch that is already running keeps
    /// going.
    /// </summary>
    private void CancelPendingBatch(Guid batchId)
    {
      Queue<MultiSystemTaskItem> kept = new Queue<MultiSystemTaskItem>();
      while (pending.Count > 0)
      {
        MultiSystemTaskItem candidate = pending.Dequeue();
        if (candidate.BatchId == batchId)
        {
          candidate.Cancellation.Cancel();
          MarkCancelled(candidate);
          continue;
        }

        kept.Enqueue(candidate);
      }

      while (kept.Count > 0)
      {
        pending.Enqueue(kept.Dequeue());
      }
    }

    /// <summary>
    /// Keeps only tasks whose Path is an existing directory. The check can be swapped for another
    /// function, and it defaults to Directory.Exists.
    /// </summary>
    internal static List<MultiSystemTaskItem> ExistingPathTasks(
        IEnumerable<MultiSystemTaskItem> tasks,
        Func<string, bool> directoryExists = null)
    {
      if (directoryExists == null)
      {
        directoryExists = Directory.Exists;
      }
      return tasks.Where(task => directoryExists(task.Path))
                  .ToList();
    }

    public void Enqueue(IEnumerable<MultiSystemTaskItem> tasks,
                        bool requireFirstTaskSuccess = false)
    {
      bool queued = false;
      Guid batchId = Guid.NewGuid();
      bool isFirst = true;
      lock (syncRoot)
      {
        foreach (MultiSystemTaskItem item in tasks)
        {
          // The whole call shares one new batch id, and only the first item can become the gate.
          item.BatchId = batchId;
          item.RequireFirstTaskSuccess =
              requireFirstTaskSuccess && isFirst;
          isFirst = false;
          pending.Enqueue(item);
          Items.Add(item);
          queued = true;
        }

        // An empty input never starts the worker. If the worker is busy, its loop or
        // WorkerOnRunWorkerCompleted picks up the new items.
        if (queued && !worker.IsBusy)
        {
          worker.RunWorkerAsync();
        }
      }
    }

    /// <summary>
    /// Only the displayed list is emptied. Pending is left as it is, so queued items still run.
    /// </summary>
    public void Clear()
    {
      Update(() =>
             {
               lock (syncRoot)
               {
                 Items.Clear();
               }
             });
    }

    public bool ClearIfAllItemsSucceeded()
    {
      lock (syncRoot)
      {
        if (Items.Count == 0 ||
            Items.Any(item => item.Status !=
                              MultiSystemTaskStatus.Succeeded))
        {
          return false;
        }

        Items.Clear();
        return true;
      }
    }

    /// <summary>
    /// Dequeues under the lock but runs each item outside it, so Enqueue and Cancel are not blocked
    /// while work runs. Returns once pending is empty.
    /// </summary>
    private void WorkerOnDoWork(object sender, DoWorkEventArgs e)
    {
      while (true)
      {
        MultiSystemTaskItem item;
        lock (syncRoot)
        {
          item = pending.Count == 0 ? null : pending.Dequeue();
        }

        if (item == null)
        {
          return;
        }

        if (item.RequireFirstTaskSuccess)
        {
          ExecuteItem(item);
          // When the gate fails or is cancelled, ExecuteItem has already marked the rest of its
          // batch, so nothing more of that batch runs.
          if (item.Status != MultiSystemTaskStatus.Succeeded)
          {
            continue;
          }

          // On success, the rest of the batch is pulled out in its original order and run straight
          // after the gate.
          List<MultiSystemTaskItem> batch =
              DequeueBatch(item.BatchId);
          foreach (MultiSystemTaskItem batchItem in batch)
          {
            ExecuteItem(batchItem);
          }
        }
        else
        {
          ExecuteItem(item);
        }
      }
    }

    private List<MultiSystemTaskItem> DequeueBatch(Guid batchId)
    {
      List<MultiSystemTaskItem> batch = new List<MultiSystemTaskItem>();
      Queue<MultiSystemTaskItem> kept = new Queue<MultiSystemTaskItem>();
      lock (syncRoot)
      {
        while (pending.Count > 0)
        {
          MultiSystemTaskItem candidate = pending.Dequeue();
          if (candidate.BatchId == batchId)
          {
            batch.Add(candidate);
          }
          else
          {
            kept.Enqueue(candidate);
          }
        }

        while (kept.Count > 0)
        {
          pending.Enqueue(kept.Dequeue());
        }
      }

      return batch;
    }

    /// <summary>
    /// Every state change goes through Update. With a context, Send blocks the worker until the
    /// change is applied, so the list sees the changes in order. The token is checked once before
    /// starting, and an item cancelled earlier is marked without running.
    /// </summary>
    private void ExecuteItem(MultiSystemTaskItem item)
    {
      if (item.Cancellation.IsCancellationRequested)
      {
        Update(() => MarkCancelled(item));
        return;
      }

      Update(() =>
             {
               lock (syncRoot)
               {
                 item.Started = DateTime.Now;
                 item.Status = MultiSystemTaskStatus.Running;
               }
             });
      try
      {
        // Each progress string from the work is sent on to the item one at a time.
        item.Work(progress => Update(() =>
                                    {
                                      lock (syncRoot)
                                      {
                                        item.Progress = progress;
                                      }
                                    }),
                  item.Cancellation.Token);
        // Success is recorded only if Work returns without throwing, even if cancellation was
        // requested during the run.
        Update(() =>
               {
                 lock (syncRoot)
                 {
                   item.Status = MultiSystemTaskStatus.Succeeded;
                 }
               });
      }
      catch (OperationCanceledException)
      {
        Update(() =>
               {
                 lock (syncRoot)
                 {
                   MarkCancelled(item);
                   if (item.RequireFirstTaskSuccess)
                   {
                     CancelPendingBatch(item.BatchId);
                   }
                 }
               });
      }
      catch (Exception exception)
      {
        Update(() =>
               {
                 lock (syncRoot)
                 {
                   item.Error = exception.Message;
                   item.Status = MultiSystemTaskStatus.Failed;
                   if (item.RequireFirstTaskSuccess)
                   {
                     FailPendingBatch(item.BatchId,
                                      exception.Message);
                   }
                 }
               });
      }
      finally
      {
        // Completed is stamped for all three outcomes, which overwrites the time MarkCancelled
        // set.
        Update(() =>
               {
                 lock (syncRoot)
                 {
                   item.Completed = DateTime.Now;
                 }
               });
      }
    }

    /// <summary>
    /// Removes the batch's waiting items from pending and marks them Failed, with the gate's error
    /// after a fixed prefix.
    /// </summary>
    private void FailPendingBatch(Guid batchId,
                                  string error)
    {
      Queue<MultiSystemTaskItem> kept = new Queue<MultiSystemTaskItem>();
      while (pending.Count > 0)
      {
        MultiSystemTaskItem candidate = pending.Dequeue();
        if (candidate.BatchId != batchId)
        {
          kept.Enqueue(candidate);
          continue;
        }

        candidate.Error = "Stopped because preparation failed: " +
                          error;
        candidate.Status = MultiSystemTaskStatus.Failed;
        candidate.Completed = DateTime.Now;
      }

      while (kept.Count > 0)
      {
        pending.Enqueue(kept.Dequeue());
      }
    }

    /// <summary>
    /// If items were queued after DoWork found pending empty, the worker is started again.
    /// Otherwise QueueCompleted fires, outside the lock.
    /// </summary>
    private void WorkerOnRunWorkerCompleted(object sender,
                                            RunWorkerCompletedEventArgs e)
    {
      lock (syncRoot)
      {
        if (pending.Count > 0)
        {
          worker.RunWorkerAsync();
          return;
        }
      }

      QueueCompleted?.Invoke(this, EventArgs.Empty);
    }

    private void Update(Action action)
    {
      if (synchronizationContext == null)
      {
        action();
        return;
      }

      // Send is synchronous, so the worker waits until the action has run on the context.
      synchronizationContext.Send(_ => action(), null);
    }

    public void Dispose()
    {
      worker.Dispose();
    }
  }
}
namespace SevenZipExtractor
{
  /// <summary>
  /// Extracts only the entry at fileNumber to the path fileName, creating the parent directory if
  /// one is named. File.Create truncates an existing file.
  /// </summary>
  class ArchiveFileCallback : IArchiveExtractCallback
  {
    private readonly string fileName;
    private readonly uint fileNumber;
    private OutStreamWrapper fileStream;

    public ArchiveFileCallback(uint fileNumber, string fileName)
    {
      this.fileNumber = fileNumber;
      this.fileName = fileName;
    }

    public void SetTotal(ulong total)
    {}

    public void SetCompleted(ref ulong completeValue)
    {}

    public int GetStream(uint index, 
                         out ISequentialOutStream outStream,
                         AskMode askExtractMode)
    {
      // Other indexes and non-extract modes get a null output stream with a zero result.
      if (index != fileNumber || askExtractMode != AskMode.kExtract)
      {
        outStream = null;
        return 0;
      }

      string dir = Path.GetDirectoryName(fileName);
      if (!String.IsNullOrEmpty(dir))
      {
        Directory.CreateDirectory(dir);
      }
      fileStream = new OutStreamWrapper(File.Create(fileName));
      outStream = fileStream;
      return 0;
    }

    public void PrepareOperation(AskMode askExtractMode)
    {}

    /// <summary>
    /// Closes the file after the entry is finished, whatever the result. The field is cleared so a
    /// later call does nothing.
    /// </summary>
    public void SetOperationResult(OperationResult resultEOperationResult)
    {
      fileStream?.Dispose();
      fileStream = null;
    }
  }
}
namespace SevenZipExtractor
{
  /// <summary>
  /// Sends each archive index to the stream at the same position in a caller-supplied list, and
  /// gives the stored password when the archive asks for one.
  /// </summary>
  class ArchiveStreamsCallback : IArchiveExtractCallback, 
                                 ICryptoGetTextPassword
  {
    private readonly IList<Stream> streams;

    public string Password { get; }

    public ArchiveStreamsCallback(IList<Stream> streams, string password = null)
    {
      this.streams = streams;
      this.Password = password;
    }

    public int CryptoGetTextPassword(out string password)
    {
      password = Password;
      return 0;
    }

    public void SetTotal(ulong total)
    {}

    public void SetCompleted(ref ulong completeValue)
    {}

    public int GetStream(uint index, 
                         out ISequentialOutStream outStream, 
                         AskMode askExtractMode)
    {
      if (askExtractMode != AskMode.kExtract)
      {
        outStream = null;
        return 0;
      }
      // A null list, or a null slot in it, means that entry gets no output stream.
      if (streams == null)
      {
        outStream = null;
        return 0;
      }
      // The list must have a slot for every extracted index, because the index is used directly
      // with no range check.
      Stream stream = streams[(int)index];
      if (stream == null)
      {
        outStream = null;
        return 0;
      }
      outStream = new OutStreamWrapper(stream);
      return 0;
    }

    public void PrepareOperation(AskMode askExtractMode)
    {}

    /// <summary>
    /// The caller's streams are left open here.
    /// </summary>
    public void SetOperationResult(OperationResult resultEOperationResult)
    {}
  }
}
