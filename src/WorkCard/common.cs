/*
 * Helpers the form uses: a message-pumping sleep, an additive checksum and a CRC-16, MD5 and
 * hex-string conversions, and marshaling between structs and byte arrays. The transfer thread uses
 * the struct helpers to turn packet structs into bytes on the wire and replies back into structs,
 * with the byte layout set by Marshal.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace wyCommon
{
    class Common
    {
        /// <summary>
        /// Sleeps in 100 ms steps, rounding up, and pumps UI messages after each step: 250 ms gives
        /// 3 steps; zero or negative values return at once.
        /// </summary>
        public void COM_Sleep(int sleepMs)
        {
            int sleepCnt = (sleepMs + 99) / 100;

            while (sleepCnt > 0)
            {
                System.Threading.Thread.Sleep(100);
                sleepCnt--;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Adds with 8-bit wraparound from index start up to but not including index len, so len is
        /// an end index: bytes 0x80 and 0x90 at 1 and 2 with start 1, len 3 give 0x10.
        /// </summary>
        public Byte COM_CheckSum(byte[] data, int start, int len)
        {
            Byte checksum = 0;
            for (int i = start; i < len; i++)
            {
                checksum += data[i];
            }
            return checksum;
        }

        /// <summary>
        /// Starts the register at 0xFFFF and, for each of len bytes from startPos, swaps its
        /// halves, XORs in the byte and applies three shift-and-XOR steps; a len of zero returns
        /// 0xFFFF.
        /// </summary>
        public UInt16 COM_Crc16(byte[] pBuf, int startPos, int len)
        {
            UInt16 crc16;
            int offset = startPos;
            crc16 = 0xFFFF;
            while (len-- > 0)
            {
                crc16 = (UInt16)((crc16 >> 8) | (crc16 << 8));
                crc16 ^= pBuf[offset++];
                crc16 ^= (UInt16)(((crc16 & 0xFF) >> 4));
                crc16 ^= (UInt16)(((crc16 << 8) << 4));
                crc16 ^= (UInt16)(((crc16 & 0xFF) << 4) << 1);
            }
            return (UInt16)crc16;
        }


        /// <summary>
        /// Text is encoded with the system default code page before hashing; the result is 32
        /// lowercase hex digits.
        /// </summary>
        public String COM_Md5(string strText)
        {
            //创建MD5对象
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            //把字符串放在字节数组中
            Byte[] inputBytes = md5.ComputeHash(Encoding.Default.GetBytes(strText));
            return System.BitConverter.ToString(inputBytes).ToLower().Replace("-", "");
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits followed by a space, the last one included:
        /// 0x0A, 0xFF gives "0A FF ".
        /// </summary>
        public string COM_Bytes2String(byte[] data, int length)
        {
            StringBuilder str = new StringBuilder(length * 2);

            for (int i = 0; i < length; ++i)
            {
                str.AppendFormat("{0:X2} ", data[i]);
            }

            string hexString = string.Format("{0}", str);
            return hexString;
        }

        /// <summary>
        /// Every two ASCII letters or digits form one byte and all other characters are skipped, so
        /// "41 42" and "4142" both give 0x41 0x42. A lone last digit is dropped, and NULs are
        /// trimmed from the decoded text.
        /// </summary>
        public string COM_ByteStr2String(string data)
        {
            String recvString = "";
            byte tempData = 0;
            byte[] byteArray = new byte[data.Length / 2 + 1];
            int i = 0;
            int j = 0;
            int count = 0;
            for (i = 0, j = 0; i < data.Length; i++)
            {
                if (data[i] >= '0' && data[i] <= '9')
                {
                    tempData <<= 4;
                    tempData += (byte)(data[i] - '0');
                    j++;
                }
                else if (data[i] >= 'a' && data[i] <= 'z')
                {
                    tempData <<= 4;
                    tempData += (byte)(data[i] - 'a' + 10);
                    j++;
                }
                else if (data[i] >= 'A' && data[i] <= 'Z')
                {
                    tempData <<= 4;
                    tempData += (byte)(data[i] - 'A' + 10);
                    j++;
                }
                if (j >= 2)
                {
                    byteArray[count++] = tempData;
                    j = 0;
                }
            }
            recvString = System.Text.Encoding.Default.GetString(byteArray, 0, count).Trim('\0');
            return recvString;
        }

        /// <summary>
        /// 结构体转换为字节数组
        /// </summary>
        public int COM_StructToBytes(object stObj, byte[] bytes)
        {
            // The caller's buffer must hold Marshal.SizeOf of the struct or the copy throws; the
            // size is returned, and the transfer thread uses it as the packet length.
            IntPtr pStr = IntPtr.Zero;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(stObj);

            pStr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

            System.Runtime.InteropServices.Marshal.StructureToPtr(stObj, pStr, false);

            System.Runtime.InteropServices.Marshal.Copy(pStr, bytes, 0, size);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);

            return size;
        }

        /// <summary>
        /// 结构体转换为字节数组
        /// </summary>
        public byte[] COM_StructToBytes(object stObj)
        {
            IntPtr pStr = IntPtr.Zero;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(stObj);
            byte[] bytes = new byte[size];

            pStr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);

            System.Runtime.InteropServices.Marshal.StructureToPtr(stObj, pStr, false);

            System.Runtime.InteropServices.Marshal.Copy(pStr, bytes, 0, size);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);

            return bytes;
        }

        /// <summary>
        /// 字节数组转换为结构体
        /// </summary>
        public object COM_BytesToStruct(byte[] bytes, int start, int byteCnt, Type type)
        {
            // Copies only the smaller of the struct size and byteCnt - start bytes, so a short
            // reply fills just the leading fields.
            int size = Math.Min(System.Runtime.InteropServices.Marshal.SizeOf(type), byteCnt - start);
            IntPtr pStr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(type));
            System.Runtime.InteropServices.Marshal.Copy(bytes, start, pStr, size);
            object obj = System.Runtime.InteropServices.Marshal.PtrToStructure(pStr, type);

            System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);

            return obj;
        }
    }
}
