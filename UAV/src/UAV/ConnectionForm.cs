/*
 * A borderless chooser for the connection type. Each of the serial, TCP and UDP buttons stores a
 * choice in public fields and closes the form, so the caller reads ConnectType, ComName and
 * BaudRate after it closes. The port list is rebuilt from the system each time the port box is
 * clicked, and choosing a port also writes it to CStaticApp.comPortName.
 */
using System;
using System.Windows.Forms;

namespace UAV
{
    public partial class ConnectionForm : Form
    {
        /// <summary>
        /// -1 means no choice and stays so when the close button is used; the buttons set 1 for
        /// serial, 2 for TCP and 3 for UDP.
        /// </summary>
        public int ConnectType = -1;
        public string ComName = "";
        public int BaudRate = 57600;

        public ConnectionForm()
        {
            InitializeComponent();
            // Preselects "57600" so cb_baudrate.Text parses unless the user types over it.
            cb_baudrate.SelectedIndex = 0;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSerial_Click(object sender, EventArgs e)
        {
            ConnectType = 1;
            ComName = CMB_serialport.Text;
            try
            {
              BaudRate  = Int32.Parse(cb_baudrate.Text);
            }
            catch (Exception)
            {
                // Text that is not a number, such as "abc", falls back to 57600.
                BaudRate = 57600;
            }
            Close();
        }

        private void btnTcp_Click(object sender, EventArgs e)
        {
            ConnectType = 2;
            Close();
        }

        private void btnUdp_Click(object sender, EventArgs e)
        {
            ConnectType = 3;
            Close();
        }

        private void CMB_serialport_Click(object sender, EventArgs e)
        {
            // Saved because the list is cleared next; it is restored only if that port is still
            // listed.
            string oldvalue = CMB_serialport.Text;

            PopulateSerialportList();

            if (CMB_serialport.Items.Contains(oldvalue))
            {
                CMB_serialport.Text = oldvalue;
            }
        }

        private void PopulateSerialportList()
        {
            CMB_serialport.Items.Clear();

            CMB_serialport.Items.AddRange(UAV.Comms.SerialPort.GetPortNames());
        }

        private void CMB_serialport_SelectedIndexChanged(object sender, EventArgs e)
        {
            CStaticApp.comPortName = CMB_serialport.Text;
        }
    }
}
