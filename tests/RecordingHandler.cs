using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CrashReporter.Tests
{
    /// <summary>
    /// Keeps each request with its body and answers with the next queued response.
    /// </summary>
    public class RecordingHandler : HttpMessageHandler
    {
        private readonly Queue<HttpResponseMessage> m_Responses;

        public List<(HttpRequestMessage Request, string Body)> Requests { get; } = new List<(HttpRequestMessage, string)>();

        public RecordingHandler(params HttpResponseMessage[] responses)
        {
            m_Responses = new Queue<HttpResponseMessage>(responses);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is read now so tests can inspect it after the client call returns.
            string body = request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
            Requests.Add((request, body));
            // This throws InvalidOperationException once requests outnumber the queued responses.
            return m_Responses.Dequeue();
        }

        /// <summary>
        /// Splits a multipart body at the request's boundary into (Content-Disposition, content) pairs.
        /// </summary>
        public static List<(string Disposition, string Content)> Parts(HttpRequestMessage request, string body)
        {
            // Quotes are trimmed because the boundary parameter may be quoted.
            string boundary = request.Content!.Headers.ContentType!.Parameters.Single(p => p.Name == "boundary").Value!.Trim('"');
            // Skip drops the preamble before the first boundary, and SkipLast drops the closing
            // "--" tail.
            return body.Split("--" + boundary).Skip(1).SkipLast(1).Select(part =>
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                string disposition = part.Substring(0, split).Split("\r\n").Single(h => h.StartsWith("Content-Disposition:"));
                // Content starts after the blank line (4 characters) and drops the CRLF before the
                // next boundary: with length 50 and split 20, this keeps characters 24 to 47.
                return (disposition, part.Substring(split + 4, part.Length - split - 6));
            }).ToList();
        }
    }
}
