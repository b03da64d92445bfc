/*
 * Holds the data shapes for moving a firmware file in packets: the state of a file being sent,
 * packed headers for received and sent packets, and a callback type for received bytes.
 */
using System;
using System.Runtime.InteropServices;   //DllImport
using System.Windows.Forms;
using System.IO;

namespace WorkCard
{
    /// <summary>
    /// Progress of one file transfer: the open stream, its total size, the current offset and a
    /// count of failures.
    /// </summary>
    public struct AppInfo_st
    {
        public System.IO.FileStream fs;
        public UInt32 fileSize;
        public UInt32 offset;
        public int failCount;
    }

    /// <summary>
    /// With Pack = 1 the header has no padding: 1 + 1 + 2 + 4 + 4 = 12 bytes, laid out in field
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RX_INFO_ST
    {
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte chk;         //检验位  
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte ver;         //版本  
        [MarshalAsAttribute(UnmanagedType.U2)]
        public UInt16 curSize;      //当前包大小  
        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 appSize;      //固件大小  
        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 appOffset;    //偏移
    };

    /// <summary>
    /// Same 12-byte header as the receive struct, followed by the data block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TX_INFO_ST
    {
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte chk;       //检验位  
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte ver;
        [MarshalAsAttribute(UnmanagedType.U2)]
        public UInt16 curSize; //数据包大小  
        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 appSize;   //固件大小  
        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 appOffset; //偏移
        /// <summary>
        /// Marshaled as 256 inline bytes, so the whole struct is 12 + 256 = 268 bytes.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] data;
    }
}

namespace talraTo
{
    /// <summary>
    /// Passes the buffer together with a separate length, so a handler should read only the first
    /// recvLen bytes.
    /// </summary>
    public delegate void RecvCallBack(byte[] recvData, int recvLen);
}
