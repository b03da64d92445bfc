/*
 * Downloads one file over HTTP into the program directory for the version check. The file name is
 * appended to the base address, the target file is overwritten, and any failure, including the
 * two-second timeout, returns false and can leave a partial file behind.
 */
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Net;

namespace wyUpgrade
{
    class Upgrade
    {
        /// <summary>
        /// Static, so the most recently built instance sets the directory for all of them.
        /// </summary>
        private static string mRunDir;

        public Upgrade(string runDir)
        {
            mRunDir = runDir;
        }

        public bool Upgrade_Download(string url, string downloadFileName, string saveFileName)
        {
            byte[] data = new byte[1024];
            string serverFilePath = url + downloadFileName;
            string savePath = mRunDir + saveFileName;

            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverFilePath);
                req.Timeout = 2000;
                HttpWebResponse response2 = (HttpWebResponse)req.GetResponse();
                Stream responseStream = response2.GetResponseStream();
                Stream stream2 = new FileStream(savePath, FileMode.Create);

                int length = responseStream.Read(data, 0, data.Length);
                while (length > 0)
                {
                    // Pumps UI messages between 1 KB chunks, since the caller runs on the UI
                    // thread.
                    Application.DoEvents();
                    stream2.Write(data, 0, length);
                    length = responseStream.Read(data, 0, data.Length);
                }

                stream2.Close();
                responseStream.Close();
                return true;
            }
            catch
            {
            }

            return false;
        }
    }
}
