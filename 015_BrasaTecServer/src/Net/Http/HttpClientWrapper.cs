/*
 * Holds one HttpClient shared across the process behind a singleton, so callers reuse the same
 * client. NewHttpClient replaces it by disposing the current client, ignoring any error, and then
 * creating a fresh one.
 */
#region "Usings"

using System;
using System.Net.Http;

#endregion

namespace BrasaTec.Server.Net.Http
{
    /// <summary>
    /// This wraps the static HttpClient singleton.
    /// </summary>
    internal class HttpClientWrapper
    {
        #region "Members"

        private static readonly HttpClientWrapper  _instance = new HttpClientWrapper();
        private static HttpClient                  _client   = new HttpClient();

        #endregion

        #region "Constructor"

        private HttpClientWrapper() { }

        #endregion

        #region "Properties"

        public static HttpClientWrapper Instance
        {
            get { return _instance; }
        }

        public HttpClient Client
        {
            get { return _client; }
        }
        #endregion

        #region "Methods"

        public void NewHttpClient()
        {
            try
            {
                _client.Dispose();
            }
            catch (Exception) { }
            // Callers that kept the previous Client reference are left with the disposed instance,
            // while Client now returns the new one.
            _client = new HttpClient();
        }
        #endregion
    }
}
