/*
 * Checks that a shown Form1 fills its text boxes with the expected config values, each compared
 * exactly, after the working directory is set to the test assembly's folder so the form can find
 * the copied file.
 */
using System;
using System.IO;
using Xunit;

namespace LANTestUI.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void ShowsTheValuesOfConfigXmlExactly()
        {
            // The build copies src/LANTestUI/config.xml beside the test assembly.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            using (var form = new Form1())
            {
                // Showing the form raises Load, which runs Form1_Load; the controls are then
                // looked up by the Name strings set in the designer.
                form.Show();
                Assert.Equal("/FW", form.Controls["textBox5"].Text);
                Assert.Equal("FW", form.Controls["textBox2"].Text);
                Assert.Equal("/FW/check.txt", form.Controls["textBox4"].Text);
                Assert.Equal("/FW/firmware.bin", form.Controls["textBox3"].Text);
                Assert.Equal("user", form.Controls["textBox6"].Text);
                Assert.Equal("pass", form.Controls["textBox7"].Text);
            }
        }
    }
}
