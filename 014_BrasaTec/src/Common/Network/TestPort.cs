/*
 * Checks whether a host accepts TCP connections on a port, and optionally whether a TLS handshake
 * with it succeeds. Failures are reported as user-facing text in ErrorMessage. Callers set
 * Hostname, Port and the option fields, then read PortIsOpen or SSLPortIsOpen. Each getter
 * validates the input, then tries an IPv4 socket followed by an IPv6 one, using a blocking variant
 * under Mono and a time-limited asynchronous variant elsewhere. The helpers swallow every
 * exception and return false, so a caller sees only the bool, ErrorMessage, and TimedOut from the
 * last non-Mono attempt.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.Network
{
    public class TestPort
    {
        public string Hostname;
        /// <summary>
        /// Kept as text and converted with ToInt in the getters, so a non-numeric value is reported
        /// as an invalid port rather than thrown.
        /// </summary>
        public string Port;
        public string ErrorMessage;
        /// <summary>
        /// When true, the final connection-failure message gets extra lines pointing at settings,
        /// the internet connection and the firewall.
        /// </summary>
        public bool IsThinClient;

        /// <summary>
        /// True whenever ErrorMessage holds text. The getters write ErrorMessage only on a failed
        /// check and never clear it.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        /// <summary>
        /// On the non-Mono path this limits both the connect wait and the handshake wait. On the
        /// Mono path it only sets the socket send and receive timeouts, and the blocking Connect
        /// call there is not bounded by it.
        /// </summary>
        public int TimeoutMilliseconds = 5000;

        /// <summary>
        /// Passed straight to AuthenticateAsClient as its revocation-check flag.
        /// </summary>
        public bool CheckCertificateRevocation;

        /// <summary>
        /// Each flag adds its protocol to the set offered in the handshake. TLS 1.2 is always in
        /// the set, whatever these flags are (see GetEnabledSslProtocols).
        /// </summary>
        public bool EnableTls10;
        public bool EnableTls11;
        public bool EnableTls12;

        /// <summary>
        /// Checks run in this order, and each failure returns false before any socket is opened:
        /// empty fields, non-numeric port, a port rejected by NetworkUtil.IsValidPort, then an
        /// address rejected by NetworkUtil.IsValidAddress. Only after that is a connection
        /// attempted.
        /// </summary>
        public bool PortIsOpen
        {
            get
            {
                if (string.IsNullOrEmpty(Hostname) || string.IsNullOrEmpty(Port))
                {
                    ErrorMessage = "The server address and port could not be connected to.\r\nPlease check your settings are correct.";
                    return false;
                }

                // ToInt returns -1 as its failure marker, so a value such as "abc" gets the
                // invalid-port message.
                int portAsInt = Port.ToInt(-1);
                if (-1 == portAsInt)
                {
                    ErrorMessage = "The port number is invalid.\r\nPlease check the port is correct.";
                    return false;
                }

                if (!NetworkUtil.IsValidPort(portAsInt))
                {
                    ErrorMessage = "The port number is invalid.\r\nPlease check the port is correct.";
                    return false;
                }

                if (!NetworkUtil.IsValidAddress(Hostname))
                {
                    ErrorMessage = "The server address can't be resolved or is invalid.\r\nPlease check the server address is correct.";
                    return false;
                }

                // A socket is bound to one address family, so the IPv6 attempt runs only if the
                // IPv4 one fails. Off Mono each attempt waits at most TimeoutMilliseconds, so an
                // unreachable host costs up to two timeouts, about 10 s at the default 5000.
                if (Arch.IsRunningOnMono)
                {
                    if (MonoPortTest(Hostname, portAsInt))
                    {
                        return true;
                    }

                    if (MonoPortTest(Hostname, portAsInt, true))
                    {
                        return true;
                    }
                }
                else
                {
                    if (WindowsPortTest(Hostname, portAsInt))
                    {
                        return true;
                    }

                    if (WindowsPortTest(Hostname, portAsInt, true))
                    {
                        return true;
                    }
                }

                // Reached only when both address families failed; the validation messages above
                // have already returned earlier.
                ErrorMessage = "The server address and port could not be connected to.";
                if (IsThinClient)
                {
                    ErrorMessage += "\r\nPlease check your settings are correct.\r\nIf they are correct, then check your internet connection and firewall.";
                }

                return false;
            }

        }

        /// <summary>
        /// Uses the same validation and IPv4-then-IPv6 order as PortIsOpen. Success here needs a
        /// completed TLS handshake whose certificate passes ValidateServerCertificate, not just an
        /// open socket.
        /// </summary>
        public bool SSLPortIsOpen
        {
            get
            {
                if (string.IsNullOrEmpty(Hostname) || string.IsNullOrEmpty(Port))
                {
                    ErrorMessage = "The server address and port could not be connected to.\r\nPlease check your settings are correct.";
                    return false;
                }

                int portAsInt = Port.ToInt(-1);
                if (-1 == portAsInt)
                {
                    ErrorMessage = "The port number is invalid.\r\nPlease check the port is correct.";
                    return false;
                }

                if (!NetworkUtil.IsValidPort(portAsInt))
                {
                    ErrorMessage = "The port number is invalid.\r\nPlease check the port is correct.";
                    return false;
                }

                if (!NetworkUtil.IsValidAddress(Hostname))
                {
                    ErrorMessage = "The server address can't be resolved or is invalid.\r\nPlease check the server address is correct.";
                    return false;
                }

                if (Arch.IsRunningOnMono)
                {
                    if (MonoPortSSLTest(Hostname, portAsInt))
                    {
                        return true;
                    }

                    if (MonoPortSSLTest(Hostname, portAsInt, true))
                    {
                        return true;
                    }
                }
                else
                {
                    if (WindowsSSLPortTest(Hostname, portAsInt))
                    {
                        return true;
                    }

                    if (WindowsSSLPortTest(Hostname, portAsInt, true))
                    {
                        return true;
                    }
                }

                ErrorMessage = "The server address and port could not be connected to.";
                if (IsThinClient)
                {
                    ErrorMessage += "\r\nPlease check your settings are correct.\r\nIf they are correct, then check your internet connection and firewall.";
                }

                return false;
            }
        }

        /// <summary>
        /// Blocking connect on a socket of the requested family. Any exception, including refusal
        /// or a name with no address in that family, counts as closed. The finally and the using
        /// block both release the client.
        /// </summary>
        private bool MonoPortTest(string host, int port, bool useIPv6 = false)
        {
            using (var client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork)
            {
                NoDelay = true,
                ReceiveTimeout = TimeoutMilliseconds,
                SendTimeout = TimeoutMilliseconds
            }
            )
            {
                try
                {
                    client.Connect(host, port);
                    return client.Connected;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentNullException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch
                {
                }
                finally
                {
                    client?.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Connects, then runs a synchronous TLS handshake that checks the certificate against host
        /// as the expected server name. The inner catches turn handshake failures into false. The
        /// finally closes the TLS stream before the socket.
        /// </summary>
        private bool MonoPortSSLTest(string host, int port, bool useIPv6 = false)
        {
            using (var client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork)
            {
                NoDelay = true,
                ReceiveTimeout = TimeoutMilliseconds,
                SendTimeout = TimeoutMilliseconds
            }
            )
            {
                SslStream ssl = null;
                try
                {
                    client.Connect(host, port);

                    if (client.Connected)
                    {
                        // With leaveInnerStreamOpen false, closing ssl also closes the underlying
                        // network stream. The callback decides whether the server certificate is
                        // accepted.
                        ssl = new SslStream(client.GetStream(), false, ValidateServerCertificate);

                        try
                        {
                            // The empty certificate collection means no client certificate is
                            // offered. The protocol set comes from the Enable flags.
                            ssl.AuthenticateAsClient(host, new X509CertificateCollection(), GetEnabledSslProtocols(), CheckCertificateRevocation);

                            return ssl.IsAuthenticated;
                        }
                        catch (AuthenticationException)
                        {
                        }
                        catch
                        {
                        }
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentNullException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch
                {
                }
                finally
                {
                    ssl?.Close();
                    client?.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Written only by the two non-Mono helpers, which reset it at the start of each attempt.
        /// It therefore reflects the last attempt made. For example, if IPv4 timed out and IPv6 was
        /// then refused at once, it ends up false.
        /// </summary>
        public bool TimedOut { get; set; }

        /// <summary>
        /// Starts an asynchronous connect and waits on its handle for at most TimeoutMilliseconds.
        /// On timeout it returns false without calling EndConnect, and the finally still closes the
        /// client and the wait handle.
        /// </summary>
        private bool WindowsPortTest(string host, int port, bool useIPv6 = false)
        {
            TimedOut = false;

            var timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds);

            using (var client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork)
            {
                NoDelay = true,
                ReceiveTimeout = (int)timeout.TotalMilliseconds,
                SendTimeout = (int)timeout.TotalMilliseconds
            }
            )
            {
                System.Threading.WaitHandle wh = null;

                try
                {
                    var result = client.BeginConnect(host, port, null, null);
                    wh = result.AsyncWaitHandle;

                    // Returns false if the connect has not signalled within the timeout; the false
                    // argument means the synchronization context is not exited.
                    if (!wh.WaitOne(timeout, false))
                    {
                        TimedOut = true;
                        return false;
                    }

                    // EndConnect rethrows a failed connect, for example a refused one, as a
                    // SocketException, which the catches below turn into false.
                    client.EndConnect(result);

                    return client.Connected;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (System.Security.SecurityException)
                {
                }
                catch (System.Threading.AbandonedMutexException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch
                {
                }
                finally
                {
                    client?.Close();

                    wh?.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Connect and handshake each get their own Wait(timeout), so one attempt can take up to
        /// twice TimeoutMilliseconds. At 5000 that is 5 s for connect plus 5 s for the handshake,
        /// and with the IPv6 retry up to 20 s in all.
        /// </summary>
        private bool WindowsSSLPortTest(string host, int port, bool useIPv6 = false)
        {
            TimedOut = false;

            var timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds);

            using (var client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork)
            {
                NoDelay = true,
                ReceiveTimeout = (int)timeout.TotalMilliseconds,
                SendTimeout = (int)timeout.TotalMilliseconds
            }
            )
            {
                SslStream ssl = null;

                try
                {
                    var result = client.ConnectAsync(host, port);

                    // If the connect task faults, Wait throws an AggregateException. No typed
                    // catch matches it, so it reaches the final bare catch and the method returns
                    // false.
                    if (!result.Wait(timeout))
                    {
                        TimedOut = true;
                        return false;
                    }

                    ssl = new SslStream(client.GetStream(), false, ValidateServerCertificate);
                    try
                    {
                        var authResult = ssl.AuthenticateAsClientAsync(host, new X509CertificateCollection(), GetEnabledSslProtocols(), CheckCertificateRevocation);

                        // Handshake failures surface from Wait wrapped in an AggregateException.
                        // Those with an inner IOException are caught by the filtered catch below;
                        // every other failure reaches the bare catch. Both paths return false.
                        if (!authResult.Wait(timeout))
                        {
                            TimedOut = true;
                            return false;
                        }

                        return ssl.IsAuthenticated;
                    }
                    catch (System.AggregateException ex) when (ex.InnerException is System.IO.IOException)
                    {
                    }
                    catch (AuthenticationException)
                    {
                    }
                    catch
                    {
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (System.Security.SecurityException)
                {
                }
                catch (System.Threading.AbandonedMutexException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch
                {
                }
                finally
                {
                    ssl?.Close();
                    client?.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts the certificate only when the platform reports no chain, name or availability
        /// error. A self-signed certificate, or one whose name does not match host, fails the
        /// handshake and the test returns false.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Starts from Tls12 and ORs in the older versions. For example, EnableTls10 alone gives
        /// Tls12|Tls, and with all flags false the result is still Tls12, since OR-ing Tls12 again
        /// leaves the set unchanged.
        /// </summary>
        private SslProtocols GetEnabledSslProtocols()
        {
            SslProtocols enabledSslProtocols = SslProtocols.Tls12;

            if (EnableTls10)
            {
                enabledSslProtocols |= SslProtocols.Tls;
            }

            if (EnableTls11)
            {
                enabledSslProtocols |= SslProtocols.Tls11;
            }

            if (EnableTls12)
            {
                enabledSslProtocols |= SslProtocols.Tls12;
            }

            return enabledSslProtocols;
        }
    }
}
