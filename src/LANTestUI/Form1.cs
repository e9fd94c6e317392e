/*
 * Hosts the main window and fills its text boxes from the shared configuration document when the
 * form loads. The other handlers are empty.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace LANTestUI
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void lblClockTime_Click(object sender, EventArgs e)
        {

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // First access to Config.xmlDoc runs its static constructor, so config.xml is read
            // here from the working directory; a missing or malformed file surfaces as a type
            // initialization exception.
            XmlNode serverAddress = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_address");
            XmlNode serverUser = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_user");
            XmlNode serverPass = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_pass");
            XmlNode serverPath_remote_FW = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_path_remote_FW");
            XmlNode serverPath_local_FW = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_path_local_FW");
            XmlNode serverPath_remote_FW_check = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_path_remote_FW_check");
            XmlNode serverPath_remote_FW_path = Config.xmlDoc.DocumentElement.SelectSingleNode("/config/server_path_remote_FW_path");
            // SelectSingleNode returns null for an absent element, so any of these six assignments
            // throws a NullReferenceException if its element is missing under the config root.
            textBox5.Text = serverPath_remote_FW.InnerText;
            textBox2.Text = serverPath_local_FW.InnerText;
            textBox4.Text = serverPath_remote_FW_check.InnerText;
            textBox3.Text = serverPath_remote_FW_path.InnerText;
            textBox6.Text = serverUser.InnerText;
            textBox7.Text = serverPass.InnerText;
        }

        private void textBox5_TextChanged(object sender, EventArgs e)
        {
        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {
        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {
        }
    }
}
