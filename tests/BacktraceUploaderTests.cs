using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using BacktraceUploader = CrashReporter.Backtrace.Uploader;

namespace CrashReporter.Tests
{
    public class BacktraceUploaderTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own temp folder.
        /// </summary>
        private readonly string m_Folder = Directory.CreateTempSubdirectory().FullName;

        public BacktraceUploaderTests()
        {
            // The game's executable, as the program's Preferences name it, gets this assembly's file version.
            File.Copy(typeof(BacktraceUploaderTests).Assembly.Location, ViewModel.CrashReporter.Instance.Preferences.GetPathToBG3(), true);
        }

        private async Task<(RecordingHandler Handler, bool? Sent)> Upload(string comment, HttpStatusCode status)
        {
            string dump = Path.Combine(m_Folder, "crash.dmp");
            File.WriteAllText(dump, "MDMP dump bytes");
            var handler = new RecordingHandler(new HttpResponseMessage(status));
            bool? sent = null;
            // The comment path may not exist; the missing-file test relies on the upload
            // tolerating that.
            await new BacktraceUploader(new HttpClient(handler)).Upload(dump, comment, s => sent = s);
            return (handler, sent);
        }

        [Theory]
        [InlineData(HttpStatusCode.OK, true)]
        [InlineData(HttpStatusCode.InternalServerError, false)]
        public async Task Upload_PostsDumpAndCommentWithExeVersion(HttpStatusCode status, bool expected)
        {
            string comment = Path.Combine(m_Folder, "crash.txt");
            File.WriteAllText(comment, "It crashed on load.");

            (RecordingHandler handler, bool? sent) = await Upload(comment, status);

            (HttpRequestMessage request, string body) = handler.Requests.Single();
            Assert.Equal(HttpMethod.Post, request.Method);
            Assert.Equal("https://crash.example:6098/post?format=minidump&token=YOUR_BACKTRACE_TOKEN&version=1.2.3.4", request.RequestUri!.ToString());
            string contentType = request.Content!.Headers.GetValues("Content-Type").Single();
            // The boundary is ten dashes followed by 32 lowercase hex digits.
            Assert.Matches("^multipart/form-data; boundary=-{10}[0-9a-f]{32}$", contentType);
            var parts = RecordingHandler.Parts(request, body);
            Assert.Equal(2, parts.Count);
            // Part names are quoted here, unlike the AWS form fields.
            Assert.Contains("name=\"upload_file_minidump\"", parts[0].Disposition);
            Assert.Equal("MDMP dump bytes", parts[0].Content);
            Assert.Contains("name=\"attachment_comment.txt\"", parts[1].Disposition);
            Assert.Equal("It crashed on load.", parts[1].Content);
            // A 500 response still sends exactly one request, but the callback reports false.
            Assert.Equal(expected, sent);
        }

        [Fact]
        public async Task Upload_WithoutCommentFile_SendsOnlyTheMinidump()
        {
            (RecordingHandler handler, bool? sent) = await Upload(Path.Combine(m_Folder, "missing.txt"), HttpStatusCode.OK);

            (HttpRequestMessage request, string body) = handler.Requests.Single();
            // With no comment file, the body holds the minidump part alone.
            var part = Assert.Single(RecordingHandler.Parts(request, body));
            Assert.Contains("name=\"upload_file_minidump\"", part.Disposition);
            Assert.True(sent);
        }
    }
}
