namespace GpSpotMe
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxLatitude = new System.Windows.Forms.TextBox();
            this.textBoxLongitude = new System.Windows.Forms.TextBox();
            this.numericUpDownTiles = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDirectSql = new System.Windows.Forms.CheckBox();
            this.buttonShow = new System.Windows.Forms.Button();
            this.labelUtm = new System.Windows.Forms.Label();
            this.pictureBoxMap = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxLatitude
            // 
            this.textBoxLatitude.Location = new System.Drawing.Point(12, 12);
            this.textBoxLatitude.Name = "textBoxLatitude";
            this.textBoxLatitude.Size = new System.Drawing.Size(100, 20);
            // 
            // textBoxLongitude
            // 
            this.textBoxLongitude.Location = new System.Drawing.Point(118, 12);
            this.textBoxLongitude.Name = "textBoxLongitude";
            this.textBoxLongitude.Size = new System.Drawing.Size(100, 20);
            // 
            // numericUpDownTiles
            // 
            this.numericUpDownTiles.Location = new System.Drawing.Point(224, 12);
            this.numericUpDownTiles.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownTiles.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownTiles.Name = "numericUpDownTiles";
            this.numericUpDownTiles.Size = new System.Drawing.Size(40, 20);
            this.numericUpDownTiles.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // checkBoxDirectSql
            // 
            this.checkBoxDirectSql.Location = new System.Drawing.Point(270, 12);
            this.checkBoxDirectSql.Name = "checkBoxDirectSql";
            this.checkBoxDirectSql.Size = new System.Drawing.Size(90, 20);
            this.checkBoxDirectSql.Text = "Direct SQL";
            // 
            // buttonShow
            // 
            this.buttonShow.Location = new System.Drawing.Point(366, 10);
            this.buttonShow.Name = "buttonShow";
            this.buttonShow.Size = new System.Drawing.Size(75, 23);
            this.buttonShow.Text = "Show";
            this.buttonShow.Click += new System.EventHandler(this.buttonShow_Click);
            // 
            // labelUtm
            // 
            this.labelUtm.Location = new System.Drawing.Point(12, 40);
            this.labelUtm.Name = "labelUtm";
            this.labelUtm.Size = new System.Drawing.Size(429, 20);
            // 
            // pictureBoxMap
            // 
            this.pictureBoxMap.Location = new System.Drawing.Point(12, 66);
            this.pictureBoxMap.Name = "pictureBoxMap";
            this.pictureBoxMap.Size = new System.Drawing.Size(768, 768);
            this.pictureBoxMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            // 
            // MainForm
            // 
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(792, 846);
            this.Controls.Add(this.textBoxLatitude);
            this.Controls.Add(this.textBoxLongitude);
            this.Controls.Add(this.numericUpDownTiles);
            this.Controls.Add(this.checkBoxDirectSql);
            this.Controls.Add(this.buttonShow);
            this.Controls.Add(this.labelUtm);
            this.Controls.Add(this.pictureBoxMap);
            this.Name = "MainForm";
            this.Text = "GpSpotMe";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxLatitude;
        private System.Windows.Forms.TextBox textBoxLongitude;
        private System.Windows.Forms.NumericUpDown numericUpDownTiles;
        private System.Windows.Forms.CheckBox checkBoxDirectSql;
        private System.Windows.Forms.Button buttonShow;
        private System.Windows.Forms.Label labelUtm;
        private System.Windows.Forms.PictureBox pictureBoxMap;
    }
}
