/*
 * Posts one minidump and an optional comment file to a fixed crash server as multipart form data.
 * The query string carries the format, a token and the game executable's version. The send runs on
 * a thread-pool task that blocks until the response arrives.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CrashReporter.ViewModel;
using Shared.Helpers;

namespace CrashReporter.Backtrace
{
    public class Uploader
    {
        private HttpClient m_HttpClient;

        public Uploader(HttpClient httpClient)
        {
            m_HttpClient = httpClient;
        }

        public Task Upload(string dump, string comment, Action<bool> onCompletion)
        {
            return Task.Run(() =>
            {
                string server = "https://crash.example:6098";
                string token = "YOUR_BACKTRACE_TOKEN";
                // The version comes from the path in the singleton's loaded preferences, so
                // CrashReporter.Instance must be usable here.
                string exeVersion = FileHelper.GetExeVersionString(ViewModel.CrashReporter.Instance.Preferences.GetPathToBG3());
                string url = $"{server}/post?format=minidump&token={token}&version={exeVersion}";

                // The boundary is ten dashes followed by the Guid's 32 hex digits ("N" format).
                string boundary = $"----------{Guid.NewGuid():N}";
                string contentType = "multipart/form-data; boundary=" + boundary;

                using var form = new MultipartFormDataContent(boundary);
                var message = new HttpRequestMessage(HttpMethod.Post, url);
                form.AddMinidump("upload_file_minidump", dump);
                // When the comment path is null or the file doesn't exist, no comment part is
                // added.
                form.AddFile("comment.txt", comment);
                // The content type is replaced without header validation, so it is sent exactly as
                // built above.
                form.Headers.Remove("Content-Type");
                form.Headers.TryAddWithoutValidation("Content-Type", contentType);

                message.Content = form;
                // A network failure throws here, faulting the task without calling the callback.
                HttpResponseMessage response = m_HttpClient.SendAsync(message).Result;
                onCompletion?.Invoke(response.IsSuccessStatusCode);
            });
        }
    }
}
