/*
 * Uploads a file in two HTTP steps. First it posts a JSON query to a fixed endpoint. The query
 * holds the game name, the file name, the assembly version and today's date, and the reply gives
 * back a url and a set of form fields. Then it posts the file as multipart form data to that url,
 * along with those fields. SendFile runs the whole sequence on a thread-pool task, blocking on
 * each call, and reports success through the callback. The HttpClient is supplied by the caller
 * and shared by every call.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CrashReporter.DataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CrashReporter.AWS
{
    public class Uploader
    {
        private readonly HttpClient m_Client;

        public Uploader(HttpClient client)
        {
            m_Client = client;
        }

        public Task SendFile(string gameName, string path, Action<bool> onCompletion)
        {
            return Task.Run(() =>
            {
                bool sent = false;
                // FileMode.Open throws if the file is missing, and an exception anywhere in this
                // block faults the task before the callback is reached.
                using (Stream stream = new FileStream(path, FileMode.Open))
                {
                    string filename = Path.GetFileName(path);
                    JObject uploadData = GetUploadInfo(gameName, filename);
                    // The reply must contain "url" and "fields": a missing key yields null, and
                    // the call on it throws despite the null-forgiving operator.
                    string url = uploadData["url"]!.ToString();
                    JObject? data = uploadData["fields"]!.ToObject<JObject>();
                    sent = SendStream(stream, filename, url, data);
                }
                onCompletion?.Invoke(sent);
            });
        }

        private JObject GetUploadInfo(string gameName, string fileName)
        {
            UploadQuery query = new UploadQuery(gameName, fileName);
            string json = JsonConvert.SerializeObject(query);
            // The whole JSON is lower-cased, names and values alike, so a game "MyGame" and file
            // "Crash.DMP" are sent as "mygame" and "crash.dmp".
            json = json.ToLower();
            StringContent content = new StringContent(json, Encoding.UTF8, "application/json");

            HttpResponseMessage response = m_Client.PostAsync("https://upload.example/dev/crashdump/upload", content).Result;
            string rawContent = response.Content.ReadAsStringAsync().Result;
            return JObject.Parse(rawContent);
        }

        private bool SendStream(Stream stream, string filename, string url, JObject fields)
        {
            var formDataContent = new MultipartFormDataContent();
            foreach (var jProperty in fields.Properties())
            {
                formDataContent.Add(new StringContent(jProperty.Value.ToString()), jProperty.Name);
            }
            // The file part is appended after every returned field.
            formDataContent.Add(new StreamContent(stream), "file", filename);

            HttpResponseMessage response = m_Client.PostAsync(url, formDataContent).Result;
            // A failing status comes back as false rather than an exception.
            return response.IsSuccessStatusCode;
        }
    }
}
