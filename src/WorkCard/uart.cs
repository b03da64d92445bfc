/*
 * Wraps a SerialPort for request-and-reply traffic. Receive runs from the DataReceived event,
 * gathers bytes until the line goes quiet, stores them as the latest reply and releases a one-slot
 * semaphore. Send drops the previous reply before it writes, and the sender then blocks in WaitSem
 * and fetches the reply with GetRecvData.
 */
using System;
using System.Text;
using System.Threading;

namespace talraTo
{
    class Uart
    {
        private bool mByteStream;
        private Semaphore mSem;
        private System.IO.Ports.SerialPort mSerialPort;
        private RecvCallBack mRecvCB;
        private int mRecvLen;
        private byte[] mRecvBuf;
        private byte[] mSendBuf;

        private int UART_BUF_LEN = 4 * 1024;

        public Uart(System.IO.Ports.SerialPort serialPort, RecvCallBack recvCB)
        {
            mByteStream = false;
            // The semaphore starts empty and holds at most one count, so several releases with no
            // waiter act as one signal.
            mSem = new Semaphore(0, 1);
            mSerialPort = serialPort;
            mRecvLen = 0;
            mRecvBuf = new byte[UART_BUF_LEN];
            mSendBuf = new byte[UART_BUF_LEN];
            mRecvCB = recvCB;
        }

        /// <summary>
        /// Rebuilds the list from the ports present now and selects the first, so an earlier choice
        /// is not kept.
        /// </summary>
        public void Refresh(System.Windows.Forms.ComboBox comNo)
        {
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            comNo.Items.Clear();
            foreach (string port in ports)
            {
                comNo.Items.Add(port);
            }
            if (comNo.Items.Count > 0)
            {
                comNo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// An empty name fails, an open port with the same name is kept, and otherwise any open
        /// port is closed and the new name opened. Errors are swallowed, and the result is just
        /// whether the port ends up open.
        /// </summary>
        public bool Open(string comName)
        {
            if (comName.Length == 0)
            {
                return false;
            }
            if (mSerialPort.IsOpen && (mSerialPort.PortName.Equals(comName)))
            {
                return true;
            }
            if (mSerialPort.IsOpen)
            {
                try
                {
                    mSerialPort.Close();
                    
                }
                catch
                {
                }
            }

            mSerialPort.PortName = comName;
            try
            {
                mSerialPort.Open();
            }
            catch
            {
            }
            return mSerialPort.IsOpen;
        }

        public void Close()
        {
            if (mSerialPort.IsOpen)
            {
                try
                {
                    mSerialPort.Close();
                }
                catch
                {
                }
            }
        }

        public bool IsOpen()
        {
            return mSerialPort.IsOpen;
        }

        public String OpenedComName()
        {
            return mSerialPort.PortName;
        }

        /// <summary>
        /// Each pass reads what is buffered and then sleeps 100 ms so the rest of the reply can
        /// arrive; the loop stops on a pass that finds nothing. A chunk that would bring the total
        /// to UART_BUF_LEN or more is dropped. The semaphore is released even when nothing was
        /// read.
        /// </summary>
        public void Receive()
        {
            int alreayRecvLen = 0;
            int readLen = 0;
            int recvLen = 0;
            byte[] tempBuf = new byte[UART_BUF_LEN];

            do
            {
                try
                {
                    recvLen = mSerialPort.BytesToRead;
                }
                catch
                {
                }
                if (recvLen == 0)
                {
                    break;
                }

                if (recvLen > UART_BUF_LEN)
                {
                    recvLen = UART_BUF_LEN;
                }
                try
                {
                    readLen = mSerialPort.Read(tempBuf, 0, recvLen);
                }
                catch
                {
                }
                if (readLen > 0)
                {
                    // 接收到的是字节流，直接按数组个数传递
                    if (mByteStream)
                    {
                        if (mRecvCB != null)
                        {
                            mRecvCB(tempBuf, readLen);
                        }
                    }
                    // 不是字节流，将所有数据都收完之后，再传递给上层
                    else
                    {
                        if (alreayRecvLen + readLen < UART_BUF_LEN)
                        {
                            Array.Copy(tempBuf, 0, mRecvBuf, alreayRecvLen, readLen);
                            alreayRecvLen += readLen;
                        }
                    }
                    Thread.Sleep(100);
                }
            } while (readLen > 0 && mSerialPort.IsOpen);
            mRecvLen = alreayRecvLen;
            if (alreayRecvLen > 0)
            {
                if (mRecvCB != null)
                {
                    mRecvCB(mRecvBuf, mRecvLen);
                }
            }
            try
            {
                // Releasing a semaphore that is already full throws; catching it makes an unread
                // reply simply overwritten by the next.
                mSem.Release();
            }
            catch { }
        }

        public void CleanRecv()
        {
            mRecvLen = 0;
        }

        /// <summary>
        /// The caller's array must be at least mRecvLen long; 0 is returned and nothing copied when
        /// no reply is held.
        /// </summary>
        public int GetRecvData(ref byte[] recvBuf)
        {
            int recvLen = 0;
            if (mRecvLen > 0)
            {
                recvLen = mRecvLen;
                Array.Copy(mRecvBuf, 0, recvBuf, 0, recvLen);
            }
            return recvLen;
        }

        public String GetRecvDataString()
        {
            String recvString = "";
            if (mRecvLen > 0)
            {
                recvString = System.Text.Encoding.Default.GetString(mRecvBuf, 0, mRecvLen).Trim('\0');
            }
            return recvString;
        }

        /// <summary>
        /// The short wait takes any release left by an earlier reply, and zeroing mRecvLen drops
        /// that reply before the new data goes out. Write errors, and sending while closed, are
        /// silent.
        /// </summary>
        public void Send(byte[] data, int length)
        {
            mSem.WaitOne(10);
            mRecvLen = 0;
            try
            {
                if (mSerialPort.IsOpen)
                {
                    mSerialPort.Write(data, 0, length);
                }
            }
            catch
            {
            }
        }

        public void Send(String data)
        {
            mSem.WaitOne(10);
            mRecvLen = 0;
            try
            {
                if (mSerialPort.IsOpen)
                {
                    mSerialPort.Write(data);
                }
            }
            catch
            {

            }
        }

        public bool WaitSem(int waitMs)
        {
            return mSem.WaitOne(waitMs);
        }
    }
}
