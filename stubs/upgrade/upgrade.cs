// Stand-in for the maker's upgrade.exe, which WorkCard.StartUpgradeProcess starts in WorkCard's
// folder with the one argument "appUrl|appName|iniName|iniName_": it downloads appUrl + appName
// over appName, copies iniName_ over iniName and starts appName again.
using System.Diagnostics;
using System.IO;
using System.Net;

namespace upgrade
{
    static class Program
    {
        static void Main(string[] args)
        {
            string[] names = args[0].Split('|');
            byte[] app = new WebClient().DownloadData(names[0] + names[1]);

            // A new file: the old one may still be mapped by the WorkCard that is ending.
            File.Delete(names[1]);
            File.WriteAllBytes(names[1], app);
            File.Copy(names[3], names[2], true);
            Process.Start(names[1]);
        }
    }
}
