/*
 * Reads and writes INI values through the Win32 private-profile functions, which is how the form
 * keeps its version codes, names and change notes. Reads go through a 200-character buffer, so
 * longer values come back cut short.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace wyProfile
{
    class Profile
    {
        /// <summary>
        /// 写入 ini
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(
            string section,
            string key,
            string val,
            string filePath
        );

        /// <summary>
        /// 读取 ini
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
            string section,
            string key,
            string defVal,
            System.Text.StringBuilder retVal,
            int size,
            string filePath
        );


        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
            string section,
            string key,
            string defVal,
            Byte[] retVal,
            int size,
            string filePath
        );



        /// <summary>
        /// 读取整数
        /// </summary>
        public int ReadIntValue(string section, string key,string filePath)
        {
            // A missing key or file gives the empty default, and a value that is not a number
            // fails TryParse; both cases return 0.
            StringBuilder sb = new StringBuilder(200);
            GetPrivateProfileString(section, key, "", sb, 200, filePath);
            int value;
            int.TryParse(sb.ToString(), out value);
            return value;
        }

        /// <summary>
        /// 写入整数
        /// </summary>
        public void WriteIntValue(string section, string key, int value, string filePath)
        {
            WritePrivateProfileString(section, key, value.ToString(), filePath);
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        public string ReadStringValue(string section, string key, string filePath)
        {
            // A missing key returns an empty string, which the tick handler treats as no change
            // notes.
            StringBuilder sb = new StringBuilder(200);
            GetPrivateProfileString(section, key, "", sb, 200, filePath);
            return sb.ToString();
        }


        /// <summary>
        /// 写入字符串
        /// </summary>
        public void WriteStringValue(string section, string key, string value, string filePath)
        {
            WritePrivateProfileString(section, key, value, filePath);
        }

    }
}
