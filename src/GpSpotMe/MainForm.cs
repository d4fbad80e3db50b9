using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GpSpotMe.Ign.TileModel;
using WinTest.TileModel;

namespace GpSpotMe
{
    /// <summary>
    /// Main window: shows a WGS84 position on the IGN 1:25,000 map.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Converts the position to UTM on ED50 and draws the map of tiles around it, from the
        /// database through direct SQL or through the typed DataSet.
        /// </summary>
        private void buttonShow_Click(object sender, EventArgs e)
        {
            double latitude, longitude;
            if (!double.TryParse(textBoxLatitude.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(textBoxLongitude.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                MessageBox.Show("Latitude and longitude must be decimal degrees, such as 40.4168 and -3.7038.", "GpSpotMe");
                return;
            }

            double easting, northing;
            GeoTrans.Converter.PolarWGS84ToUTMinED50(latitude, longitude, 0, out easting, out northing);
            labelUtm.Text = String.Format(CultureInfo.InvariantCulture, "UTM ED50: {0:F0} E {1:F0} N", easting, northing);

            int tiles = (int)numericUpDownTiles.Value;
            ITileSource source;
            if (checkBoxDirectSql.Checked)
            {
                source = new DirectTileManager();
            }
            else
            {
                source = new DsTileManager();
            }
            IgnMap map = new IgnMap(source, new Point((int)easting, (int)northing), tiles * 256, tiles);
            pictureBoxMap.Image = map.Bmp;
        }
    }
}
