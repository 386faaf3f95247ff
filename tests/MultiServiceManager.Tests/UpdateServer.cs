/*
 * Serves in-memory files over HTTP on a loopback port for the update tests, and builds signed
 * update folders for them. The server picks a free port, starts an HttpListener and runs an accept
 * loop on a task. Each request goes to its own task, which looks the path up in a case-insensitive
 * name-to-bytes map filled by Serve. TestUpdate stages a version file, a delete list, a config
 * file and a bin dll, packs them with the 7z command line, and writes a signature file of the
 * version lines plus one Ed448 signature per file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BrasaTec.Common.Crypto.Signature.ECC;

namespace BrasaTec.Tests
{
    /// <summary>
    /// Test stand-in for the maker's update server: serves files over HTTP on 127.0.0.1. A slow
    /// server sends 1 KiB every 100 ms.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Keys are request paths without slashes, matched regardless of case. The map is
        /// concurrent because Serve and the answering tasks can run at the same time.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public string Url { get; }
        public bool Slow { get; set; }

        public UpdateServer()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Loop);
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which is then released; the tests also
        /// use it to build a URL nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Serve(string name, byte[] data) => _files[name] = data;

        public void Serve(string folder)
        {
            foreach (var file in Directory.GetFiles(folder))
                Serve(Path.GetFileName(file), File.ReadAllBytes(file));
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                // A request for /BrasaTecWrappers.7z looks up BrasaTecWrappers.7z; unknown names
                // get 404.
                if (!_files.TryGetValue(context.Request.Url.AbsolutePath.Trim('/'), out var data))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                context.Response.ContentLength64 = data.Length;
                // Writes in 1024-byte chunks: a 2500-byte file goes out as 1024, 1024 and then 452
                // bytes, from Math.Min(1024, 2500 - 2048).
                for (int offset = 0; offset < data.Length; offset += 1024)
                {
                    context.Response.OutputStream.Write(data, offset, Math.Min(1024, data.Length - offset));
                    if (Slow)
                    {
                        // Flushing each chunk before sleeping makes slow mode deliver about 10 KiB
                        // a second instead of buffering it all.
                        context.Response.OutputStream.Flush();
                        Thread.Sleep(100);
                    }
                }
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away (a cancelled download)
            }
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// Makes a wrappers update in a folder: BrasaTecWrappers.7z (made with `7z`) holding the
    /// version, delete and config files and bin/BrasaTecWrapper.dll, and BrasaTecWrappers.sig with
    /// the version and the Ed448 signatures of the archive and of any other files given.
    /// </summary>
    public static class TestUpdate
    {
        public static string NewFolder(string name)
        {
            // An eight-hex-digit suffix taken from a new GUID keeps folders from repeated runs
            // apart.
            var path = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Make(int build, string ed448PrivateKey, params string[] alsoSigned)
        {
            var folder = NewFolder("update");
            var staging = Path.Combine(folder, "staging");
            Directory.CreateDirectory(Path.Combine(staging, "bin"));
            File.WriteAllText(Path.Combine(staging, "BrasaTecWrapperVersion.txt"), "date=2026-12-13\r\ntime=10:00:00\r\nbuild=" + build + "\r\n");
            File.WriteAllText(Path.Combine(staging, "BrasaTecWrapperDelete.txt"), "bin/old.txt\r\n");
            File.WriteAllText(Path.Combine(staging, "BrasaTecWrapperConfig.txt"), "[Common]\r\nbin/\r\n");
            File.WriteAllText(Path.Combine(staging, "bin", "BrasaTecWrapper.dll"), "build " + build);
            var archive = Path.Combine(folder, "BrasaTecWrappers.7z");
            // 7z runs inside staging with . as the source, so entries are relative paths such as
            // bin/BrasaTecWrapper.dll. Its output is read to the end before waiting, so a full
            // pipe cannot stall it.
            var zip = Process.Start(new ProcessStartInfo("7z", "a -t7z \"" + archive + "\" .") { WorkingDirectory = staging, UseShellExecute = false, RedirectStandardOutput = true });
            zip.StandardOutput.ReadToEnd();
            zip.WaitForExit();
            Directory.Delete(staging, true);

            // The signature file starts with the same date, time and build lines as the version
            // file, then adds one name=signature line per file.
            var signature = new List<string> { "date=2026-12-13", "time=10:00:00", "build=" + build };
            foreach (var file in new[] { archive }.Concat(alsoSigned))
            {
                // Extra signed files are copied beside the archive so the whole folder can be
                // served with Serve(folder).
                if (file != archive)
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
                signature.Add(Path.GetFileName(file) + "=" + Ed448Util.Sign(ed448PrivateKey, file));
            }
            File.WriteAllLines(Path.Combine(folder, "BrasaTecWrappers.sig"), signature);
            return folder;
        }

    }
}
