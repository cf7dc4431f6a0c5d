/*
 * Singleton view model, built in the static constructor, that loads preferences, applies the
 * chosen culture and exposes a send command. SendAndClose hides the window and sends every .dmp
 * file in the bin folder. For each dump it first writes the user's comment beside it as a .txt,
 * unless one already exists, and starts one upload. It waits for all uploads, then closes the
 * window. A dump and its comment are deleted only after a successful upload, so failed ones stay
 * on disk.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CrashReporter.Backtrace;
using Shared.DataModel.Settings;
using Shared.Commands;
using Shared.Helpers;
using Shared.ViewModel;

namespace CrashReporter.ViewModel
{
    public class CrashReporter : ViewModelBase
    {
        public static CrashReporter Instance { get; }

        public string Comment { get; set; }

        public Preferences Preferences { get; private set; }

        private readonly HttpClient m_HttpClient;

        public ICommand SendAndCloseCommand { get; }

        static CrashReporter()
        {
            Instance = new CrashReporter();
        }

        private CrashReporter()
        {
            m_HttpClient = new HttpClient();
            Preferences = new Preferences();
            Preferences.Load();

            CultureInfo ci = Preferences.SelectedCulture;
            // These setters change the culture of the thread that first touches the type, which is
            // the thread that runs this constructor.
            CultureInfo.CurrentUICulture = ci;
            CultureInfo.CurrentCulture = ci;
            SendAndCloseCommand = new DelegateCommand(SendAndClose);
        }

        /// <summary>
        /// The target must be a Window; otherwise the cast throws.
        /// </summary>
        private void SendAndClose(object target)
        {
            ((Window) target).Hide();
            Uploader uploader = new Uploader(m_HttpClient);

            try
            {
                ICollection<Task> tasks = new List<Task>();
                string[] dumpFiles = Directory.GetFiles(FolderHelper.BinFolder, "*.dmp");
                foreach (string dump in dumpFiles)
                {
                    try
                    {
                        // For example, crash.dmp pairs with crash.txt; an existing .txt is kept
                        // rather than overwritten with the current comment.
                        string comment = Path.ChangeExtension(dump, ".txt");
                        if (!File.Exists(comment))
                        {
                            // A comment that can't be written (a read-only folder, say) is left
                            // out, and the dump is still sent alone.
                            try
                            {
                                File.WriteAllText(comment, Comment);
                            }
                            catch
                            {
                            }
                        }

                        // The comment path is passed even if writing it failed; AddFile then skips
                        // it.
                        tasks.Add(uploader.Upload(dump, comment, sent =>
                        {
                            if (sent)
                            {
                                // This runs on the upload's pool thread; if a delete throws, that
                                // task faults.
                                File.Delete(comment);
                                File.Delete(dump);
                            }
                        }));
                    }
                    catch
                    {
                    }
                }

                // This blocks the calling thread until every upload ends; a faulted upload makes
                // WaitAll throw, the outer catch swallows it, and the window still closes.
                Task.WaitAll(tasks.ToArray());
            }
            catch
            {
            }

            ((Window) target).Close();
        }
    }
}
