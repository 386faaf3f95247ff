// Replacement for Novell.Directory.Ldap.NETStandard, which no registry serves: only the members
// that BrasaTec.Server.Auth calls. The asynchronous calls run the synchronous LDAP client that
// Mono ships (Novell.Directory.Ldap in Mono's GAC), which does the protocol work.
extern alias MonoLdap;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Mono = MonoLdap::Novell.Directory.Ldap;

namespace Novell.Directory.Ldap.Controls
{
    // No control is called; this marker only makes the namespace exist for its importers.
    internal static class NamespaceMarker
    {
    }
}

namespace Novell.Directory.Ldap
{
    /// <summary>Time limit (milliseconds) of each operation.</summary>
    public class LdapConstraints
    {
        public int TimeLimit { get; set; }
    }

    /// <summary>Connection options: the server certificate check.</summary>
    public class LdapConnectionOptions
    {
        internal RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; private set; }

        public LdapConnectionOptions ConfigureRemoteCertificateValidationCallback(RemoteCertificateValidationCallback callback)
        {
            RemoteCertificateValidationCallback = callback;
            return this;
        }
    }

    /// <summary>One attribute of an entry with its values.</summary>
    public class LdapAttribute
    {
        private readonly byte[][] _values;

        internal LdapAttribute(string name, byte[][] values)
        {
            Name = name;
            _values = values;
        }

        public string Name { get; }

        public int Size() => _values.Length;

        public byte[][] ByteValueArray => _values.Select(v => (byte[])v.Clone()).ToArray();

        public string[] StringValueArray => _values.Select(v => System.Text.Encoding.UTF8.GetString(v)).ToArray();
    }

    /// <summary>The attributes of an entry by name; LDAP attribute names ignore case.</summary>
    public class LdapAttributeSet : Dictionary<string, LdapAttribute>
    {
        internal LdapAttributeSet() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    /// <summary>One entry returned by a search.</summary>
    public class LdapEntry
    {
        private readonly LdapAttributeSet _attributes;

        internal LdapEntry(Mono.LdapEntry entry)
        {
            Dn = entry.DN;
            _attributes = new LdapAttributeSet();
            foreach (Mono.LdapAttribute attribute in entry.getAttributeSet())
            {
                var values = attribute.ByteValueArray ?? new sbyte[0][];
                _attributes[attribute.Name] = new LdapAttribute(attribute.Name, values.Select(ToBytes).ToArray());
            }
        }

        private static byte[] ToBytes(sbyte[] value)
        {
            var bytes = new byte[value?.Length ?? 0];
            if (value != null) Buffer.BlockCopy(value, 0, bytes, 0, value.Length);
            return bytes;
        }

        public string Dn { get; }

        public LdapAttributeSet GetAttributeSet() => _attributes;

        public LdapAttribute GetOrDefault(string attributeName) => _attributes.TryGetValue(attributeName, out var attribute) ? attribute : null;

        /// <summary>The first value as text, or null when the entry has no such attribute.</summary>
        public string GetStringValueOrDefault(string attributeName) => GetOrDefault(attributeName)?.StringValueArray.FirstOrDefault();
    }

    /// <summary>The entries a search returned.</summary>
    public interface ILdapSearchResults
    {
        IEnumerable<LdapEntry> ToEnumerable();
    }

    internal class LdapSearchResults : ILdapSearchResults
    {
        private readonly List<LdapEntry> _entries;

        internal LdapSearchResults(List<LdapEntry> entries) => _entries = entries;

        public IEnumerable<LdapEntry> ToEnumerable() => _entries;
    }

    /// <summary>What the server's root DSE tells about it.</summary>
    public class RootDseInfo
    {
        private static readonly string[] Known = { "defaultNamingContext", "namingContexts", "serverName", "supportedSASLMechanisms", "supportedExtension" };

        internal RootDseInfo(LdapEntry entry)
        {
            var attributes = entry.GetAttributeSet();
            IReadOnlyList<string> Values(string name) => attributes.TryGetValue(name, out var a) ? a.StringValueArray : new string[0];

            DefaultNamingContext = Values("defaultNamingContext").FirstOrDefault();
            NamingContexts = Values("namingContexts");
            ServerName = Values("serverName").FirstOrDefault();
            SupportedSaslMechanisms = Values("supportedSASLMechanisms");
            SupportedExtensions = Values("supportedExtension");
            OtherAttributes = attributes.Values
                .Where(a => !Known.Contains(a.Name, StringComparer.OrdinalIgnoreCase))
                .ToDictionary(a => a.Name, a => (IReadOnlyList<string>)a.StringValueArray);
        }

        public string DefaultNamingContext { get; }
        public IReadOnlyList<string> NamingContexts { get; }
        public string ServerName { get; }
        public IReadOnlyList<string> SupportedSaslMechanisms { get; }
        public IReadOnlyList<string> SupportedExtensions { get; }
        public IReadOnlyDictionary<string, IReadOnlyList<string>> OtherAttributes { get; }
    }

    /// <summary>
    /// One connection to an LDAP server. Each asynchronous call runs the synchronous client to the
    /// end and returns a completed task; a cancelled token stops it before it starts.
    /// </summary>
    public class LdapConnection : IDisposable
    {
        public const int LdapV3 = 3;

        private readonly Mono.LdapConnection _connection = new Mono.LdapConnection();
        private readonly LdapConnectionOptions _options;
        private bool _bound;

        public LdapConnection(LdapConnectionOptions options)
        {
            _options = options;
            if (options.RemoteCertificateValidationCallback != null)
                _connection.UserDefinedServerCertValidationDelegate += ValidateServerCertificate;
        }

        public LdapConstraints Constraints { get; set; } = new LdapConstraints();

        public bool SecureSocketLayer
        {
            get => _connection.SecureSocketLayer;
            set => _connection.SecureSocketLayer = value;
        }

        public bool Connected => _connection.Connected;
        /// <summary>The outcome of the last bind (Mono's client keeps the earlier bind's account after a failed one).</summary>
        public bool Bound => _bound;
        public bool Tls => _connection.TLS;

        public Task ConnectAsync(string host, int port, CancellationToken cancellationToken) =>
            Run(cancellationToken, () =>
            {
                _connection.Constraints = MonoConstraints();
                _connection.Connect(host, port);
                return true;
            });

        public Task StartTlsAsync(CancellationToken cancellationToken) => Run(cancellationToken, () => { _connection.startTLS(); return true; });

        public Task StopTlsAsync(CancellationToken cancellationToken) => Run(cancellationToken, () => { _connection.stopTLS(); return true; });

        public Task BindAsync(int version, string dn, string password, CancellationToken cancellationToken) =>
            Run(cancellationToken, () =>
            {
                _bound = false;
                var queue = _connection.Bind(version, dn, password == null ? null : (sbyte[])(Array)System.Text.Encoding.UTF8.GetBytes(password), null, MonoConstraints(), null);
                WaitUntilBindRecorded();
                var response = (Mono.LdapResponse)queue.getResponse();
                if (response.ResultCode != Mono.LdapException.SUCCESS)
                    throw new Mono.LdapException(response.ErrorMessage, response.ResultCode, response.ErrorMessage);
                return _bound = _connection.Bound;
            });

        public Task<ILdapSearchResults> SearchAsync(string searchBase, int scope, string filter, string[] attributes, bool typesOnly, CancellationToken cancellationToken) =>
            Run(cancellationToken, () =>
            {
                var constraints = new Mono.LdapSearchConstraints { TimeLimit = TimeLimit };
                var results = _connection.Search(searchBase, scope, filter, attributes, typesOnly, constraints);
                var entries = new List<LdapEntry>();
                while (results.hasMore())
                {
                    try
                    {
                        entries.Add(new LdapEntry(results.next()));
                    }
                    catch (Mono.LdapReferralException)
                    {
                        // a referral to another server is not followed
                    }
                }
                return (ILdapSearchResults)new LdapSearchResults(entries);
            });

        public Task<RootDseInfo> GetRootDseInfoAsync(CancellationToken cancellationToken) =>
            Run(cancellationToken, () =>
            {
                var constraints = new Mono.LdapSearchConstraints { TimeLimit = TimeLimit };
                var entry = _connection.Read("", new[] { "*", "+" }, constraints);
                return new RootDseInfo(new LdapEntry(entry));
            });

        // Mono's client unbinds and closes the socket before it aborts its reader thread, and the
        // reader, woken by the close, can end the process as it is aborted: the bind is dropped
        // first, so that the reader is aborted while it waits.
        public void Disconnect()
        {
            var connection = MonoConnection;
            connection.GetType().GetField("bindProperties", Flags).SetValue(connection, null);
            _connection.Disconnect();
        }

        public void Dispose()
        {
            if (_connection.Connected)
            {
                try { Disconnect(); } catch { }
            }
        }

        private Mono.LdapConstraints MonoConstraints() => new Mono.LdapConstraints { TimeLimit = TimeLimit };

        // Mono's client timer takes the limit as ticks in an int (limit x 10000): above 214748 ms it
        // overflows and the timer thread ends the process, so a longer limit is cut to that.
        private int TimeLimit => Math.Min(Constraints?.TimeLimit ?? 0, int.MaxValue / 10000);

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;

        // The connection inside Mono's client, whose state its public members do not show.
        private object MonoConnection => typeof(Mono.LdapConnection).GetField("conn", Flags).GetValue(_connection);

        // Mono's reader thread hands a bind's reply over before it has recorded the bind and freed
        // the connection's write semaphore; the reply taken earlier can leave the bind half done and
        // end the process. Its client shows no such state, so this waits on its semaphore.
        private void WaitUntilBindRecorded()
        {
            var connection = MonoConnection;
            var semaphore = connection.GetType().GetField("writeSemaphore", Flags).GetValue(connection);
            var owner = connection.GetType().GetField("writeSemaphoreOwner", Flags);
            lock (semaphore)
                while ((int)owner.GetValue(connection) != 0)
                    Monitor.Wait(semaphore);
        }

        private bool ValidateServerCertificate(X509Certificate certificate, SslPolicyErrors sslPolicyErrors)
        {
            using (var chain = new X509Chain())
            {
                chain.Build(new X509Certificate2(certificate));
                return _options.RemoteCertificateValidationCallback(this, certificate, chain, sslPolicyErrors);
            }
        }

        private static Task<T> Run<T>(CancellationToken cancellationToken, Func<T> work)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.FromResult(work());
        }
    }
}
