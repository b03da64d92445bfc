/*
 * Checks the byte layout the Common helpers give a flash packet and its acknowledgement. A packed
 * TX_INFO_ST makes a 268-byte frame, and an acknowledgement unpacks into RX_INFO_ST; both keep in
 * byte 0 a checksum over every byte after it.
 */
using System;
using System.Linq;
using wyCommon;
using Xunit;

namespace WorkCard.Tests
{
    public class FlashTests
    {
        /// <summary>
        /// Adds bytes start to end - 1 and keeps the low 8 bits, so totals over 255 wrap.
        /// </summary>
        static byte Sum(byte[] bytes, int start, int end)
        {
            return (byte)bytes.Skip(start).Take(end - start).Sum(b => b);
        }

        [Fact]
        public void PacketHasTheLayoutTheCardReads()
        {
            Common common = new Common();
            TX_INFO_ST tx = new TX_INFO_ST();
            tx.data = Enumerable.Range(0, 256).Select(i => (byte)(i * 7)).ToArray();
            tx.ver = 1;
            tx.curSize = 200;
            tx.appSize = 0x01020304;
            tx.appOffset = 0x0A0B0C0D;
            byte[] buf = new byte[256 + 20];
            int len = common.COM_StructToBytes(tx, buf);
            // Byte 0 is left out of the sum it holds, so it can only be filled in after packing.
            buf[0] = common.COM_CheckSum(buf, 1, len);

            Assert.Equal(268, len);
            Assert.Equal(1, buf[1]);
            Assert.Equal(200, BitConverter.ToUInt16(buf, 2));
            // Fields are little-endian: 0x01020304 lands as 4, 3, 2, 1.
            Assert.Equal(new byte[] { 4, 3, 2, 1, 0x0D, 0x0C, 0x0B, 0x0A }, buf.Skip(4).Take(8));
            Assert.Equal(tx.data, buf.Skip(12).Take(256));
            Assert.Equal(Sum(buf, 1, 268), buf[0]);
        }

        [Fact]
        public void AckGivesSizeAndChecksumAsWorkThreadReadsThem()
        {
            Common common = new Common();
            // Read little-endian, bytes 2-3 give 256, bytes 4-7 give 0x200 and bytes 8-11 give
            // 0x100.
            byte[] ack = { 0, 1, 0x00, 0x01, 0, 2, 0, 0, 0, 1, 0, 0 };
            ack[0] = Sum(ack, 1, ack.Length);
            RX_INFO_ST rx = (RX_INFO_ST)common.COM_BytesToStruct(ack, 0, ack.Length, typeof(RX_INFO_ST));
            Assert.Equal(256, rx.curSize);
            Assert.Equal(0x200u, rx.appSize);
            Assert.Equal(0x100u, rx.appOffset);
            Assert.Equal(common.COM_CheckSum(ack, 1, ack.Length), rx.chk);

            // Changing one byte after decoding makes the recomputed sum differ from chk, so a
            // damaged acknowledgement fails the comparison.
            ack[5] ^= 0xFF;
            Assert.NotEqual(common.COM_CheckSum(ack, 1, ack.Length), rx.chk);
        }
    }
}
