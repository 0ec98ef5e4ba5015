/*
 * Sends GET, raw-byte POST, JSON POST and multipart form POST requests through one shared web
 * client, plus a blocking download that reports progress, and wraps results in ResponseObject.
 * Each request method catches WebException and passes it to HandleWebException with a closure that
 * calls the same method again. On a proxy-authentication failure the retry first uses the system
 * proxy, then the proxy from AppConfig, then asks the ProxyAuthRequired callback. Other web errors
 * run CheckInternetConnection, which tries up to three probe endpoints, and raise
 * InternetConnection or NoInternetConnection. The proxy stage flags and download callbacks belong
 * to one instance, while the callback's answer is static and shared by all instances.
 */
using Common.Extensions;
using Common.Logging;
using Domain.Configuration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Domain.Http
{
    /// <summary>
    /// Owns the web client and disposes it, so the instance must be disposed once no more requests
    /// will be sent.
    /// </summary>
    public class RequestManager : IDisposable
    {
        /// <summary>
        /// Makes Dispose idempotent: a second call returns at once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Set after the first proxy-authentication retry, so the system-proxy stage runs at most
        /// once per instance.
        /// </summary>
        private bool systemProxySet;
        /// <summary>
        /// Set after the second retry, so the settings-proxy stage runs at most once per instance
        /// and the next 407 moves on to the callback stage.
        /// </summary>
        private bool settingsProxySet;
        /// <summary>
        /// Shared by every request, probe and download, so a proxy or header set for one call stays
        /// in place for later calls on this instance.
        /// </summary>
        private readonly WebClientDecorator webClient;
        /// <summary>
        /// Static, so once the callback has declined, no instance asks again for the process
        /// lifetime.
        /// </summary>
        private static bool proxyDialogCancelled = false;
        /// <summary>
        /// Static, so once the callback has accepted, every instance goes straight to the settings
        /// proxy at the callback stage.
        /// </summary>
        private static bool proxyDialogAccepted = false;
        /// <summary>
        /// Serializes the callback so that threads hitting 407 at the same time trigger only one
        /// call.
        /// </summary>
        private static object syncLock = new object();

        /// <summary>
        /// Initialized with an empty delegate so it can be raised without a null check, even with
        /// no subscribers.
        /// </summary>
        public event EventHandler InternetConnection = delegate { };
        public event EventHandler NoInternetConnection = delegate { };
        /// <summary>
        /// Should return true if new proxy settings were accepted. It is called only while both
        /// static flags are false, and its first answer sets one of them, so it is not called
        /// again.
        /// </summary>
        public Func<bool> ProxyAuthRequired = null;
        /// <summary>
        /// Stored per instance by DownloadData so the completion handler can reach it; a second
        /// DownloadData on the same instance replaces it.
        /// </summary>
        private Action<bool> DownloadCompleted = null;
        private Action<Int32> DownloadProgressChanged = null;
        /// <summary>
        /// Written by DownloadDataCompleted and read by DownloadData once the wait ends.
        /// </summary>
        private ResponseObject downloadedDataResponse = null;

        public RequestManager()
        {
            webClient = new WebClientDecorator();
        }

        /// <summary>
        /// A WebException passes to HandleWebException, whose retry closure calls GetData again, so
        /// a later 407 advances to the next proxy stage.
        /// </summary>
        public ResponseObject GetData(string address)
        {
            try
            {
                Logger.Debug("Getting data from: {0}", address);
                byte[] response = webClient.DownloadData(new Uri(address));
                OnInternetConnection();

                ResponseObject responseObject = ResponseObject.CreateSuccess(response);
                // Decoded only for the debug log below; the returned object keeps the raw bytes.
                string stringFormResponse = responseObject.StringResponseAsUTF8;

                Logger.Debug("Data is received from address: {0}, ResponseAsString: {1}", address, stringFormResponse);
                return responseObject;
            }
            catch (WebException ex)
            {
                return HandleWebException(ex, address, string.Format("An error occurred while getting string from address: {0}", address), () =>
                {
                    return GetData(address);
                });
            }
            catch (Exception ex)
            {
                // Non-web failures, such as an invalid address rejected by the Uri constructor,
                // become an error response with HttpStatusCode.Unused.
                Logger.Error(ex, "An error occurred while getting string from address: {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
        }

        public ResponseObject PostData(string address, byte[] data)
        {
            byte[] response = null;
            try
            {
                // Each post method sets its own Content-Type on the shared client before
                // uploading, because the header stays set from any earlier call.
                webClient.Headers[HttpRequestHeader.ContentType] = "application/octet-stream";
                // A null data array throws here, and the general catch turns that into an Unused
                // error response.
                Logger.Debug("Data is posting to {0}. Data length: {1}", address, data.Length);
                response = webClient.UploadData(address, data);
                OnInternetConnection();
                Logger.Debug("Data is posted to {0}. Response length: {1}", address, response.Length);
                return ResponseObject.CreateSuccess(response);
            }
            catch (WebException ex)
            {
                return HandleWebException(ex, address, string.Format("An error occurred while posting data. Address: {0}", address), () =>
                {
                    return PostData(address, data);
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred while posting data to {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
        }

        public ResponseObject PostJSON(string address, string json)
        {
            byte[] response = null;
            try
            {
                webClient.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                Logger.Debug("JSON is posting to {0}. JSON: {1}", address, json);
                // Encoded as UTF-8 to match the charset declared in the Content-Type header above.
                response = webClient.UploadData(address, Encoding.UTF8.GetBytes(json));
                OnInternetConnection();
                Logger.Debug("JSON is posted to {0}.", address);
                return ResponseObject.CreateSuccess(response);
            }
            catch (WebException ex)
            {
                return HandleWebException(ex, address, string.Format("An error occurred while posting json. Address: {0}", address), () =>
                {
                    return PostJSON(address, json);
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred while posting json to {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
        }

        /// <summary>
        /// Serializes with Json.NET default settings and delegates to PostJSON, so retries and
        /// error handling match posting the JSON directly.
        /// </summary>
        public ResponseObject PostObject<T>(string address, T obj) where T : new()
        {
            string objAsJson = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            return PostJSON(address, objAsJson);
        }

        public ResponseObject PostForm(string address, Dictionary<string, string> formData, Dictionary<string, byte[]> fileData = null)
        {
            byte[] response = null;
            try
            {
                // The boundary here must match the delimiter lines written by
                // GetMultipartFormData, which add two leading hyphens to it.
                webClient.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=----------VELTAREN-MULTIPARTBOUNDARYSTRING";
                byte[] multipartFormData = GetMultipartFormData(formData, fileData);
                Logger.Debug("Form data is posting {0}.", address);
                response = webClient.UploadData(address, multipartFormData);
                OnInternetConnection();
                Logger.Debug("Form data is posted {0}.", address);
                return ResponseObject.CreateSuccess(response);
            }
            catch (WebException ex)
            {
                return HandleWebException(ex, address, string.Format("An error occurred while posting form data. Address: {0}", address), () =>
                {
                    return PostForm(address, formData, fileData);
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred while posting form data to {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
        }

        /// <summary>
        /// Starts an asynchronous download but blocks the caller until the completion handler
        /// signals, so it returns a finished result. Only one download per instance at a time,
        /// since the callbacks and the result sit in shared fields.
        /// </summary>
        public ResponseObject DownloadData(string address, Action<Int32> onDownloadDataProgressChanged, Action<bool> onDownloadDataCompleted)
        {
            try
            {
                // Created non-signaled and passed in the user state, so the completion handler can
                // release the wait below.
                AutoResetEvent waiter = new AutoResetEvent(false);
                Logger.Debug("Getting data from: {0}", address);

                this.DownloadCompleted = onDownloadDataCompleted;
                this.DownloadProgressChanged = onDownloadDataProgressChanged;

                // Removing the handlers before adding them keeps one subscription each across
                // repeated calls, so callbacks never fire twice.
                webClient.DownloadDataCompleted -= DownloadDataCompleted;
                webClient.DownloadProgressChanged -= DownloadDataProgressChanged;
                webClient.DownloadDataCompleted += DownloadDataCompleted;
                webClient.DownloadProgressChanged += DownloadDataProgressChanged;
                // The anonymous object is read back in the handler through dynamic to get the
                // address and the waiter.
                webClient.DownloadDataAsync(new Uri(address), new { Address = address, Waiter = waiter });

                // The handler sets the waiter in its finally block, so the wait also ends after
                // cancellation or an error.
                waiter.WaitOne();
                OnInternetConnection();
                return downloadedDataResponse;
            }
            catch (WebException ex)
            {
                // Only errors thrown while starting the download arrive here; errors during the
                // transfer arrive through the handler's e.Error.
                Logger.Error(ex, "An error occurred while downloading data from address: {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred while downloading data from address: {0}", address);
                return ResponseObject.CreateError(HttpStatusCode.Unused, ex);
            }
        }

        /// <summary>
        /// Uses the host and port of the proxy the system resolved for the address, with the user
        /// name and password read from AppConfig.Proxy at call time.
        /// </summary>
        private IWebProxy GetProxyFromSettings(Uri proxyUri)
        {
            return new WebProxy(proxyUri.Host, proxyUri.Port)
            {
                BypassProxyOnLocal = true,
                Credentials = new NetworkCredential(AppConfig.Proxy.UserName, AppConfig.Proxy.Password)
            };
        }

        /// <summary>
        /// Builds the multipart body in memory. For formData {"id":"7"} and no files it writes one
        /// delimiter line, the Content-Disposition with name="id", the Content-Type and
        /// Content-Transfer-Encoding lines, a blank line, "7", CRLF, then the closing delimiter. A
        /// null formData throws at the foreach.
        /// </summary>
        private byte[] GetMultipartFormData(Dictionary<string, string> formData, Dictionary<string, byte[]> fileData)
        {
            using (Stream memStream = new MemoryStream())
            {
                foreach (var item in formData)
                {
                    string header = "------------VELTAREN-MULTIPARTBOUNDARYSTRING\r\nContent-Disposition: form-data; name=\"" + item.Key + "\"\r\n"
                                    + "Content-Type: text/plain; charset=utf-8" + "\r\nContent-Transfer-Encoding: 8bit\r\n\r\n";

                    memStream.Write(Encoding.UTF8.GetBytes(header), 0, Encoding.UTF8.GetByteCount(header));
                    // Each text value is written as UTF-8 bytes, matching the charset in its part
                    // header.
                    memStream.Write(Encoding.UTF8.GetBytes(item.Value), 0, Encoding.UTF8.GetByteCount(item.Value));
                    memStream.Write(Encoding.UTF8.GetBytes("\r\n"), 0, Encoding.UTF8.GetByteCount("\r\n"));
                }

                if (fileData.IsNotNullOrEmpty())
                {
                    foreach (var item in fileData)
                    {
                        byte[] dataByte = item.Value;
                        // The file name sent is the same as the field key; the value bytes are
                        // written as given.
                        string header = "------------VELTAREN-MULTIPARTBOUNDARYSTRING\r\nContent-Disposition: form-data; name=\"" + item.Key + "\"; filename=\"" + item.Key
                                        + "\"\r\n" + "Content-Type: application/octet-stream" + "\r\n\r\n";

                        memStream.Write(Encoding.UTF8.GetBytes(header), 0, Encoding.UTF8.GetByteCount(header));
                        memStream.Write(dataByte, 0, dataByte.Length);
                        memStream.Write(Encoding.UTF8.GetBytes("\r\n"), 0, Encoding.UTF8.GetByteCount("\r\n"));
                    }
                }

                // The closing delimiter ends with two extra hyphens, marking the end of the
                // multipart body.
                string footer = "------------VELTAREN-MULTIPARTBOUNDARYSTRING--\r\n";
                memStream.Write(Encoding.UTF8.GetBytes(footer), 0, Encoding.UTF8.GetByteCount(footer));

                // Rewinds the stream so the whole body can be copied back into one array.
                memStream.Position = 0;
                byte[] multipartFormData = new byte[memStream.Length];
                memStream.Read(multipartFormData, 0, multipartFormData.Length);
                return multipartFormData;
            }
        }

        /// <summary>
        /// Handles one WebException and returns either the result of a retry through action or an
        /// error response. For 407 it tries, in order and once per instance, the system proxy with
        /// default credentials and then the settings proxy, and it calls the ProxyAuthRequired
        /// callback at most once per process.
        /// </summary>
        private ResponseObject HandleWebException(WebException ex, string address, string errorLogMsg, Func<ResponseObject> action)
        {
            HttpStatusCode httpStatusCode = ex.GetHttpStatusCode();
            if (httpStatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                Logger.Info("Proxy authentication is required.");
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                // Gives the proxy address the system would use for this request; it supplies the
                // host and port for the log and for the settings proxy.
                Uri proxyUri = proxy.GetProxy(new Uri(address));
                // Stage one: apply the system proxy, mark it used, and retry, so a repeated 407
                // arrives here with the flag set.
                if (!systemProxySet)
                {
                    webClient.Proxy = proxy;
                    systemProxySet = true;
                    Logger.Info("Trying to reach internet with system proxy settings. Address: {0}, Port: {1}", proxyUri.Host, proxyUri.Port);
                    return action();
                }

                // Stage two: keep the resolved host and port but use the credentials from
                // AppConfig.
                if (!settingsProxySet)
                {
                    webClient.Proxy = GetProxyFromSettings(proxyUri);
                    settingsProxySet = true;
                    Logger.Info("Trying to reach internet with proxy saved in settings. Address: {0}, Port: {1}, UserName: {2}", proxyUri.Host, proxyUri.Port, AppConfig.Proxy.UserName);
                    return action();
                }

                // Checked again inside the lock, so a thread that waited while another called the
                // callback sees the result and skips the call.
                if (!proxyDialogCancelled && !proxyDialogAccepted)
                {
                    lock (syncLock)
                    {
                        if (!proxyDialogCancelled && !proxyDialogAccepted && ProxyAuthRequired != null)
                        {
                            Logger.Info("Proxy configurations are being waited from OnProxyAuthenticationRequired...");
                            proxyDialogAccepted = ProxyAuthRequired();
                            proxyDialogCancelled = !proxyDialogAccepted;
                        }
                    }

                    // True when this or any other instance got acceptance, in which case the proxy
                    // is rebuilt from the current AppConfig values before retrying.
                    if (proxyDialogAccepted)
                    {
                        webClient.Proxy = GetProxyFromSettings(proxyUri);
                        Logger.Info("Proxy configurations are applied. UserName: {0}", AppConfig.Proxy.UserName);
                        return action();
                    }
                    else if (proxyDialogCancelled)
                    {
                        // After a refusal nothing more is retried, and control falls through to
                        // the error response.
                        Logger.Info("Proxy configurations are declined.");
                    }
                }
            }
            else
            {
                // For any other error the connectivity probes run before returning, and their
                // outcome decides which event is raised.
                if (!CheckInternetConnection())
                    OnNoInternetConnection();
                else
                    OnInternetConnection();
            }

            // The error response keeps the status code and raw body from the exception, so callers
            // can read a server's error payload.
            byte[] rawResponse = ex.GetRawResponse();
            Logger.Error(ex, string.Format("{0}. HttpStatusCode: {1}, HttpResponse: {2}", errorLogMsg, httpStatusCode, ex.GetStringResponse()));
            return ResponseObject.CreateError(httpStatusCode, ex, rawResponse);
        }

        /// <summary>
        /// Tries the probes in order and stops at the first one that reports success. For example,
        /// if the Watchdog probe fails and TryCheckConnectionToApple sees its expected line, the
        /// result is true and TryCheckConnectionToGoogle is not called. Each probe sets isConnected
        /// to true only when it returns true.
        /// </summary>
        public bool CheckInternetConnection()
        {
            bool isConnected = false;
            if (!TryCheckConnectionToWatchdog(out isConnected))
            {
                if (!TryCheckConnectionToApple(out isConnected))
                {
                    TryCheckConnectionToGoogle(out isConnected);
                }
            }

            return isConnected;
        }

        private bool TryCheckConnectionToWatchdog(out bool isConnected)
        {
            isConnected = false;
            try
            {
                // Goes through the shared client, so the probe uses whatever proxy the current
                // stage has set.
                Stream stream = webClient.OpenRead(AppConfig.Cloud.ConnectionCheckURL);
                if (stream != null)
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, false))
                    {
                        String line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Only an exact line match counts as success; every line is read until
                            // one matches or the stream ends.
                            if (line == "<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Watchdog-e23f4d3c-db34-4f4f-8242-4354a4769bbb</BODY></HTML>")
                            {
                                Logger.Info("Internet connectivity to Watchdog has been checked successfully.");
                                isConnected = true;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (WebException ex)
            {
                // Only WebException is caught and logged as a warning; the probe then reports
                // false so the next one is tried.
                Logger.Warn("An error occurred while trying to check for internet form Watchdog. ErrorMsg: {0}, WebExceptionStatus: {1}, HttpStatusCode: {2}", ex.Message, ex.Status, ex.GetHttpStatusCode());
            }
            return false;
        }

        private bool TryCheckConnectionToApple(out bool isConnected)
        {
            isConnected = false;
            try
            {
                Stream stream = webClient.OpenRead("http://captive.apple.com/hotspot-detect.html");
                if (stream != null)
                {
                    // Limits each read of the response stream to 1000 ms.
                    stream.ReadTimeout = 1000;
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, false))
                    {
                        String line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line == "<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Success</BODY></HTML>")
                            {
                                Logger.Info("Internet connectivity has been checked from Apple successfully.");
                                isConnected = true;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (WebException ex)
            {
                Logger.Warn("An error occurred while trying to check for internet form Apple. ErrorMsg: {0}, WebExceptionStatus: {1}, HttpStatusCode: {2}", ex.Message, ex.Status, ex.GetHttpStatusCode());
            }
            return false;
        }

        private bool TryCheckConnectionToGoogle(out bool isConnected)
        {
            isConnected = false;
            try
            {
                // Copies the shared client's proxy so this probe follows the current proxy stage.
                // KeepAlive is off and the whole request is limited to 1500 ms.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://g.cn/generate_204");
                request.Proxy = webClient.Proxy;
                request.UserAgent = "Android";
                request.KeepAlive = false;
                request.Timeout = 1500;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Both checks must hold: a 200 response or a non-empty body counts as failure.
                    if (response.ContentLength == 0 && response.StatusCode == HttpStatusCode.NoContent)
                    {
                        Logger.Info("Internet connectivity has been checked from Google successfully.");
                        isConnected = true;
                        return true;
                    }
                }
            }
            catch (WebException ex)
            {
                Logger.Warn("An error occurred while trying to check for internet form Google. ErrorMsg: {0}, WebExceptionStatus: {1}, HttpStatusCode: {2}", ex.Message, ex.Status, ex.GetHttpStatusCode());
            }
            return false;
        }

        private void OnInternetConnection()
        {
            InternetConnection(this, EventArgs.Empty);
        }

        private void OnNoInternetConnection()
        {
            NoInternetConnection(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the percentage to the callback saved by DownloadData, if any.
        /// </summary>
        private void DownloadDataProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (DownloadProgressChanged != null)
                DownloadProgressChanged(e.ProgressPercentage);
        }

        /// <summary>
        /// Runs when the asynchronous download ends. It stores the response for DownloadData,
        /// releases its wait, and then reports progress and the outcome.
        /// </summary>
        private void DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            bool result = false;
            // The user state is the anonymous object created in DownloadData, so its members are
            // read through dynamic.
            dynamic userState = e.UserState;
            string address = userState.Address;
            AutoResetEvent waiter = userState.Waiter;
            try
            {
                if (e.Cancelled)
                {
                    result = false;
                    Logger.Debug("Download data cancelled.");
                    // Returning here still runs the finally block, so the waiter is released and
                    // the callbacks get false.
                    return;
                }

                if (e.Error != null)
                {
                    result = false;
                    Logger.Error(e.Error, "Cannot download data asynchronous.");
                    if (e.Error is WebException)
                    {
                        // The retry closure calls the synchronous GetData, so a proxy retry after
                        // a failed download runs on this thread and leaves the progress callback
                        // unused.
                        ResponseObject handle = HandleWebException(e.Error as WebException, address, string.Format("Cannot download data asynchronous from address: {0}", address), () =>
                        {
                            return GetData(address);
                        });
                        if (handle.IsSuccessStatusCode)
                        {
                            result = true;
                            // A successful retry's bytes are wrapped in a new success response.
                            downloadedDataResponse = ResponseObject.CreateSuccess(handle.RawResponse);
                        }
                        else
                        {
                            downloadedDataResponse = handle;
                            result = false;
                            Logger.Error(handle.Error, "Tried to download data asynchronous but again failed. HttpStatusCode: {0} - Response: {1}", handle.StatusCode, handle.StringResponseAsUTF8);
                        }
                        return;
                    }
                }

                // Normal success path: the downloaded bytes become the response returned by
                // DownloadData.
                downloadedDataResponse = ResponseObject.CreateSuccess(e.Result);
                result = true;
            }
            finally
            {
                Logger.Debug("Asynchronous download completed.");
                // The waiter is set before the callbacks run, so DownloadData may return while
                // they are still running on this thread.
                waiter.Set();

                // Progress is reported as 100 on every completion, including cancellation and
                // failure.
                if (DownloadProgressChanged != null)
                    DownloadProgressChanged(100);

                if (DownloadCompleted != null)
                    DownloadCompleted(result);
            }
        }
        
        public void Dispose()
        {
            // Dispose of the reference.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the web client only when disposing is true; the flag is set in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing && webClient != null)
            {
                // Dispose other objects owned by this instance.
                webClient.Dispose();
            }

            disposed = true;
        }
    }

    /// <summary>
    /// Carries the outcome of one request: raw body bytes, status code, and the exception for
    /// failures.
    /// </summary>
    public sealed class ResponseObject
    {
        public static ResponseObject CreateSuccess(byte[] rawResponse)
        {
            return new ResponseObject(rawResponse, HttpStatusCode.OK, null);
        }

        /// <summary>
        /// The raw body is optional, so an error response may carry the server's body or null.
        /// </summary>
        public static ResponseObject CreateError(HttpStatusCode statusCode, Exception error, byte[] rawResponse = null)
        {
            return new ResponseObject(rawResponse, statusCode, error);
        }

        public HttpStatusCode StatusCode { get; private set; } = HttpStatusCode.OK;
        /// <summary>
        /// True only for exactly 200 OK; an error response built with any other code, even 201 or
        /// 204, reports false.
        /// </summary>
        public bool IsSuccessStatusCode { get; private set; } = true;

        private ResponseObject(byte[] rawResponse, HttpStatusCode statusCode, Exception error)
        {
            RawResponse = rawResponse;
            StatusCode = statusCode;
            Error = error;
            IsSuccessStatusCode = statusCode == HttpStatusCode.OK;
        }

        public byte[] RawResponse { get; private set; }

        /// <summary>
        /// Decodes the body as UTF-8 without a leading byte order mark. A 5-byte body starting with
        /// the 3-byte UTF-8 preamble decodes from offset 3 with length 2, while a body shorter than
        /// the preamble decodes whole. A null body gives an empty string.
        /// </summary>
        public string StringResponseAsUTF8
        {
            get
            {
                if (RawResponse == null)
                    return string.Empty;

                var bomPreamble = Encoding.UTF8.GetPreamble();
                if (bomPreamble.Length == 0 || RawResponse.Length < bomPreamble.Length)
                    return Encoding.UTF8.GetString(RawResponse);

                for (int i = 0; i < bomPreamble.Length; i++)
                    if (RawResponse[i] != bomPreamble[i])
                        return Encoding.UTF8.GetString(RawResponse);

                return Encoding.UTF8.GetString(RawResponse, bomPreamble.Length, RawResponse.Length - bomPreamble.Length);
            }
        }

        /// <summary>
        /// Deserializes the decoded body with Json.NET; any exception is swallowed and default(T)
        /// is returned, so null or zero can mean a parse failure.
        /// </summary>
        public T GetObject<T>()
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(StringResponseAsUTF8);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Null for responses made by CreateSuccess.
        /// </summary>
        public Exception Error { get; private set; }
    }
}
