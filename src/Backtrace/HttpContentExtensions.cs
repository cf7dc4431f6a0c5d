/*
 * Extension methods that read a whole file into memory and add it to a multipart form as an
 * application/octet-stream part. Each part's form-data name and filename are both set to the given
 * name wrapped in double quotes. AddMinidump uses the name as given, while AddFile prefixes it and
 * skips a null or missing path without error.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace CrashReporter.Backtrace
{
    public static class HttpContentExtensions
    {
        public static void AddMinidump(this MultipartFormDataContent content, string fileName, string path)
        {
            // Unlike AddFile, a missing path is not checked here, so the read throws.
            ByteArrayContent fileContent = new ByteArrayContent(File.ReadAllBytes(path));
            // The quote characters become part of the header values themselves.
            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = '\u0022' + fileName + '\u0022',
                FileName = '\u0022' + fileName + '\u0022'
            };
            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
            content.Add(fileContent);
        }

        public static void AddFile(this MultipartFormDataContent content, string name, string? filePath)
        {
            if(filePath == null || !File.Exists(filePath))
                return;

            // For example, "comment.txt" becomes "attachment_comment.txt".
            name = "attachment_" + name;
            ByteArrayContent commentContent = new ByteArrayContent(File.ReadAllBytes(filePath));
            commentContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = '\u0022' + name + '\u0022',
                FileName = '\u0022' + name + '\u0022'
            };
            commentContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
            content.Add(commentContent);

        }
    }
}
