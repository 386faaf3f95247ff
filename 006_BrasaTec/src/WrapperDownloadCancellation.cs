/*
 * Runs a download on the calling thread while a background task polls the console and cancels the
 * download's token when Escape is pressed. One token source cancels the download and a second one
 * stops the monitor. The `finally` block stops the monitor and waits for it before the `using`
 * blocks dispose both sources. Console access and the polling interval are injectable, so the loop
 * can be driven without a real console.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrasaTec.Common.Update.Download;

namespace BrasaTec
{
    internal static class WrapperDownloadCancellation
    {
        private const int PollingIntervalMilliseconds = 50;

        internal static FetchUpdateReturn Run(Func<CancellationToken, FetchUpdateReturn> download)
        {
            return Run(download,
                () => Console.KeyAvailable,
                () => Console.ReadKey(true),
                Console.WriteLine,
                PollingIntervalMilliseconds);
        }

        internal static FetchUpdateReturn Run(
            Func<CancellationToken, FetchUpdateReturn> download,
            Func<bool> keyAvailable,
            Func<ConsoleKeyInfo> readKey,
            Action<string> writeLine,
            int pollingIntervalMilliseconds)
        {
            using (var downloadCancellation = new CancellationTokenSource())
            using (var monitorCancellation = new CancellationTokenSource())
            {
                Task monitorTask = Task.Run(() => MonitorEscape(
                    downloadCancellation,
                    monitorCancellation.Token,
                    keyAvailable,
                    readKey,
                    writeLine,
                    pollingIntervalMilliseconds));

                try
                {
                    return download(downloadCancellation.Token);
                }
                finally
                {
                    monitorCancellation.Cancel();
                    // Waiting here guarantees the monitor has exited before either token source is
                    // disposed.
                    monitorTask.GetAwaiter().GetResult();
                }
            }
        }

        private static void MonitorEscape(
            CancellationTokenSource downloadCancellation,
            CancellationToken monitorCancellation,
            Func<bool> keyAvailable,
            Func<ConsoleKeyInfo> readKey,
            Action<string> writeLine,
            int pollingIntervalMilliseconds)
        {
            while (!monitorCancellation.IsCancellationRequested &&
                !downloadCancellation.IsCancellationRequested)
            {
                try
                {
                    if (keyAvailable())
                    {
                        // Keys other than Escape are consumed, and the loop re-polls immediately
                        // without waiting, which drains any buffered keystrokes.
                        if (readKey().Key == ConsoleKey.Escape)
                        {
                            writeLine("Cancelling download...");
                            downloadCancellation.Cancel();
                            break;
                        }

                        continue;
                    }
                }
                catch (InvalidOperationException)
                {
                    break;
                }
                catch (System.IO.IOException)
                {
                    break;
                }

                // The wait returns true as soon as the monitor is cancelled, so shutdown does not
                // have to sit out the full interval.
                if (monitorCancellation.WaitHandle.WaitOne(pollingIntervalMilliseconds))
                {
                    break;
                }
            }
        }
    }
}
