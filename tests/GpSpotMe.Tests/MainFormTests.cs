/*
 * Drives the main window through controls found by name. With the default proxy aimed at an unused
 * local port, a valid position with 3 tiles must fill the UTM label and a 768-pixel map. A
 * non-numeric latitude must then open another form and leave both the map and the label untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace GpSpotMe.Tests
{
    /// <summary>
    /// The start job: the main window converts a position and shows its map.
    /// </summary>
    [Collection("TileData")]
    public class MainFormTests
    {
        [Fact]
        public void ShowDrawsTheMapAndRejectsALatitudeThatIsNotANumber()
        {
            // Nothing listens on this port, so web requests that go through the default proxy fail
            // instead of reaching the network.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + TileSourceTests.FreePort());
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.Controls.Find("textBoxLatitude", true)[0].Text = "40.4168";
                form.Controls.Find("textBoxLongitude", true)[0].Text = "-3.7038";
                ((NumericUpDown)form.Controls.Find("numericUpDownTiles", true)[0]).Value = 3;
                Button show = (Button)form.Controls.Find("buttonShow", true)[0];
                Label label = (Label)form.Controls.Find("labelUtm", true)[0];
                PictureBox picture = (PictureBox)form.Controls.Find("pictureBoxMap", true)[0];

                show.PerformClick();
                Assert.Contains("4474465", label.Text);
                // 768 is 3 tiles of 256 pixels, the tile size that TileSourceTests asserts.
                Assert.Equal(new Size(768, 768), picture.Image.Size);

                Image image = picture.Image;
                string text = label.Text;
                form.Controls.Find("textBoxLatitude", true)[0].Text = "abc";
                List<string> messages = new List<string>();
                Timer timer = new Timer() { Interval = 200 };
                // The Windows Forms timer ticks on the UI thread through the message loop. Any
                // other form the click opens is closed and its title recorded, which lets the
                // click return.
                timer.Tick += (sender, e) =>
                {
                    // The open forms are copied first, because closing one changes
                    // Application.OpenForms while the loop runs.
                    foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (open != form)
                        {
                            messages.Add(open.Text);
                            open.Close();
                        }
                    }
                };
                timer.Start();
                show.PerformClick();
                timer.Stop();
                Assert.NotEmpty(messages);
                // The rejected input must keep the same image reference and the same label text.
                Assert.Same(image, picture.Image);
                Assert.Equal(text, label.Text);
            }
        }
    }
}
