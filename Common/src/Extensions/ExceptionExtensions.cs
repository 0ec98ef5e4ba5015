using System;
using System.IO;
using System.Net;
using System.Text;

namespace Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Status code of the HTTP response; <see cref="HttpStatusCode.Unused"/> where no response came, as for any other error.
        /// </summary>
        public static HttpStatusCode GetHttpStatusCode(this WebException exception)
        {
            HttpWebResponse response = exception.Response as HttpWebResponse;
            return response != null ? response.StatusCode : HttpStatusCode.Unused;
        }

        /// <summary>
        /// Bytes of the error response, or null where no response came.
        /// </summary>
        public static byte[] GetRawResponse(this WebException exception)
        {
            if (exception.Response == null)
                return null;

            Stream stream = exception.Response.GetResponseStream();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Rewind, so that a second call (GetStringResponse after GetRawResponse) reads the response again.
                if (stream.CanSeek)
                    stream.Position = 0;

                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static string GetStringResponse(this WebException exception)
        {
            byte[] rawResponse = exception.GetRawResponse();
            return rawResponse == null ? string.Empty : Encoding.UTF8.GetString(rawResponse);
        }

        public static string TraceDetailedInformation(this Exception exception)
        {
            return exception == null ? string.Empty : exception.ToString();
        }
    }
}
