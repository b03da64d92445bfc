/*
 * Checks that Refresh replaces whatever the combo box held with the system's port names, in their
 * order, and selects the first one or none. Open returns false and leaves the port closed for an
 * empty or nonexistent name.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using talraTo;
using Xunit;

namespace WorkCard.Tests
{
    public class UartTests
    {
        [Fact]
        public void RefreshListsPortsAndSelectsFirst()
        {
            ComboBox comNo = new ComboBox();
            comNo.Items.Add("COM99");
            new Uart(new SerialPort(), null).Refresh(comNo);

            string[] ports = SerialPort.GetPortNames();
            Assert.Equal(ports, comNo.Items.Cast<string>());
            Assert.Equal(ports.Length > 0 ? 0 : -1, comNo.SelectedIndex);
        }

        [Fact]
        public void OpenFailsForNoOrMissingPort()
        {
            Uart uart = new Uart(new SerialPort(), null);
            Assert.False(uart.Open(""));
            Assert.False(uart.Open("/dev/ttyWorkCardMissing"));
            Assert.False(uart.IsOpen());
        }
    }
}
