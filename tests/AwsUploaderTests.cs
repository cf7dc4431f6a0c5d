using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CrashReporter.DataModel;
using Newtonsoft.Json;
using Xunit;
using AwsUploader = CrashReporter.AWS.Uploader;

namespace CrashReporter.Tests
{
    public class AwsUploaderTests
    {
        private readonly string m_File;

        public AwsUploaderTests()
        {
            // The mixed-case name is expected lowercased in the query JSON but unchanged as the
            // multipart filename.
            m_File = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Crash.DMP");
            File.WriteAllText(m_File, "MDMP dump bytes");
        }

        [Fact]
        public async Task SendFile_AsksForUploadInfoThenPostsFieldsAndFile()
        {
            var handler = new RecordingHandler(
                new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent("{\"url\":\"https://bucket.example/up\",\"fields\":{\"key\":\"dumps/x\",\"policy\":\"p0\",\"signature\":\"s1\"}}")
                },
                new HttpResponseMessage(HttpStatusCode.NoContent));
            bool? sent = null;

            // Responses are dequeued in request order: upload-info JSON first, then the reply to
            // the file POST.
            await new AwsUploader(new HttpClient(handler)).SendFile("BG3", m_File, s => sent = s);

            Assert.Equal(2, handler.Requests.Count);
            (HttpRequestMessage query, string queryBody) = handler.Requests[0];
            Assert.Equal(HttpMethod.Post, query.Method);
            Assert.Equal("https://upload.example/dev/crashdump/upload", query.RequestUri!.ToString());
            string version = typeof(UploadQuery).Assembly.GetName().Version!.ToString();
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            // Expected JSON uses the local date as yyyy-MM-dd and lowercases the game, so BG3
            // becomes bg3.
            Assert.Equal($"{{\"game\":\"bg3\",\"version\":\"{version}\",\"date\":\"{date}\",\"filename\":\"crash.dmp\"}}", queryBody);

            (HttpRequestMessage post, string postBody) = handler.Requests[1];
            Assert.Equal(HttpMethod.Post, post.Method);
            Assert.Equal("https://bucket.example/up", post.RequestUri!.ToString());
            var parts = RecordingHandler.Parts(post, postBody);
            Assert.Equal(new[] { "dumps/x", "p0", "s1", "MDMP dump bytes" }, parts.Select(p => p.Content));
            // Keeps only name and filename. The first split drops the leading form-data token and
            // the second drops any filename* parameter. The form fields must come before the file
            // part.
            Assert.Equal(new[] { "name=key", "name=policy", "name=signature", "name=file; filename=Crash.DMP" },
                parts.Select(p => p.Disposition.Split("; ", 2)[1].Split("; filename*")[0]));
            Assert.True(sent);
        }

        [Fact]
        public async Task SendFile_WhenUploadInfoIsNotJson_Faults()
        {
            var handler = new RecordingHandler(new HttpResponseMessage(HttpStatusCode.BadGateway) { Content = new StringContent("<html>Bad gateway</html>") });
            bool? sent = null;

            // A reply that is not JSON ends the upload before the file POST, and the callback is
            // never invoked.
            await Assert.ThrowsAsync<JsonReaderException>(() => new AwsUploader(new HttpClient(handler)).SendFile("BG3", m_File, s => sent = s));

            Assert.Single(handler.Requests);
            Assert.Null(sent);
        }
    }
}
