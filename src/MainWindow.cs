/*
 * Stores a picked image file in a MySQL table named savepic and reads the stored rows back one at
 * a time. Open File shows the chosen image and remembers its path and name, and Connect enables
 * Write to DB and Load from DB only when the connection is open. Write to DB inserts the size,
 * bytes and name. Load from DB opens a reader that the window keeps, and each Next Image click
 * reads one row, saves its bytes to a file and shows the image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using MySql.Data.MySqlClient;
using System.IO;

namespace DBApp {
	public class MainWindow: Form {
		private PictureBox picFile;
		private PictureBox picDB;
		private Button btnOpen;
		private Button btnConnect;
		private OpenFileDialog openPic;
		private Button btnNext;
		private Button btnLoad;
		private Button btnWriteToDB;
		private string location;
		private string fileName;
		private DBConnect db;
		private MySqlDataReader data;
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent() {
			picFile = new PictureBox();
			picDB = new PictureBox();
			btnOpen = new Button();
			btnConnect = new Button();
			openPic = new OpenFileDialog();
			btnNext = new Button();
			btnLoad = new Button();
			btnWriteToDB = new Button();
			((System.ComponentModel.ISupportInitialize)picFile).BeginInit();
			((System.ComponentModel.ISupportInitialize)picDB).BeginInit();
			SuspendLayout();
			picFile.BackgroundImageLayout = ImageLayout.Stretch;
			picFile.BorderStyle = BorderStyle.FixedSingle;
			picFile.Location = new Point(44, 29);
			picFile.Name = "picFile";
			picFile.Size = new Size(191, 126);
			picFile.TabIndex = 0;
			picFile.TabStop = false;
			picDB.BackgroundImageLayout = ImageLayout.Stretch;
			picDB.BorderStyle = BorderStyle.FixedSingle;
			picDB.Location = new Point(296, 29);
			picDB.Name = "picDB";
			picDB.Size = new Size(184, 126);
			picDB.TabIndex = 1;
			picDB.TabStop = false;
			btnOpen.Location = new Point(44, 173);
			btnOpen.Name = "btnOpen";
			btnOpen.Size = new Size(103, 23);
			btnOpen.TabIndex = 2;
			btnOpen.Text = "Open File";
			btnOpen.UseVisualStyleBackColor = true;
			btnOpen.Click += new EventHandler(btnOpen_Click);
			btnConnect.Location = new Point(44, 219);
			btnConnect.Name = "btnConnect";
			btnConnect.Size = new Size(103, 23);
			btnConnect.TabIndex = 3;
			btnConnect.Text = "Connect";
			btnConnect.UseVisualStyleBackColor = true;
			btnConnect.Click += new EventHandler(btnConnect_Click);
			openPic.FileName = "openPic";
			btnNext.Enabled = false;
			btnNext.Location = new Point(332, 173);
			btnNext.Name = "btnNext";
			btnNext.Size = new Size(108, 23);
			btnNext.TabIndex = 5;
			btnNext.Text = "Next Image";
			btnNext.UseVisualStyleBackColor = true;
			btnNext.Click += new EventHandler(btnNext_Click);
			btnLoad.Enabled = false;
			btnLoad.Location = new Point(332, 229);
			btnLoad.Name = "btnLoad";
			btnLoad.Size = new Size(108, 23);
			btnLoad.TabIndex = 6;
			btnLoad.Text = "Load from DB";
			btnLoad.UseVisualStyleBackColor = true;
			btnLoad.Click += new EventHandler(btnLoad_Click);
			btnWriteToDB.Enabled = false;
			btnWriteToDB.Location = new Point(44, 259);
			btnWriteToDB.Name = "btnWriteToDB";
			btnWriteToDB.Size = new Size(103, 23);
			btnWriteToDB.TabIndex = 7;
			btnWriteToDB.Text = "Write to DB";
			btnWriteToDB.UseVisualStyleBackColor = true;
			btnWriteToDB.Click += new EventHandler(btnWriteToDB_Click);
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(563, 305);
			Controls.Add(btnWriteToDB);
			Controls.Add(btnLoad);
			Controls.Add(btnNext);
			Controls.Add(btnConnect);
			Controls.Add(btnOpen);
			Controls.Add(picDB);
			Controls.Add(picFile);
			Name = "MainWindow";
			Text = "Image Save Application";
			((System.ComponentModel.ISupportInitialize)picFile).EndInit();
			((System.ComponentModel.ISupportInitialize)picDB).EndInit();
			ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components = null;
		public MainWindow() {
			InitializeComponent();
		}
		private void btnOpen_Click(object sender,EventArgs e) {
			openPic.Filter = "JPEG|*.jpg|BMP|*.bmp|PNG|*.png";
			if(openPic.ShowDialog() != DialogResult.OK) {
				return;
			}
			// The Bitmap is built from an in-memory copy of the bytes rather than from the path,
			// so the image does not keep the file open.
			picFile.BackgroundImage = new Bitmap(new MemoryStream(File.ReadAllBytes(openPic.FileName)));
			location = openPic.FileName;
			fileName = openPic.SafeFileName;
		}
		private void btnConnect_Click(object sender,EventArgs e) {
			// A connection that an open reader still reads from stays open for Next Image.
			if(db != null && (data == null || data.IsClosed)) {
				db.getConnection().Close();
			}
			db = new DBConnect();
			btnWriteToDB.Enabled = db.getConnection().State == ConnectionState.Open;
			btnLoad.Enabled = btnWriteToDB.Enabled;
		}
		private void btnWriteToDB_Click(object sender,EventArgs e) {
			if(location == null) {
				return;
			}
			FileStream fs = new FileStream(location,FileMode.Open,FileAccess.Read);
			int size = (int)fs.Length;
			Byte[] image = new Byte[size];
			fs.Read(image,0,size);
			fs.Close();
			MySqlCommand cmd = new MySqlCommand();
			// The values go in column order: size, bytes, name. Parameters are matched by name, so
			// the order of the AddWithValue calls below does not matter.
			string query = "insert into savepic values(@size,@file,@name)";
			cmd.Connection = db.getConnection();
			cmd.CommandText = query;
			cmd.Parameters.AddWithValue("@file",image);
			cmd.Parameters.AddWithValue("@size", size);
			cmd.Parameters.AddWithValue("@name", fileName);
			cmd.ExecuteNonQuery();
			MessageBox.Show("Done");
		}
		private void btnLoad_Click(object sender,EventArgs e) {
			MySqlCommand cmd = new MySqlCommand();
			cmd.Connection = db.getConnection();
			cmd.CommandText = "select * from savepic";
			// Write to DB stays disabled while this reader is open on the same connection.
			data = cmd.ExecuteReader();
			btnNext.Enabled = true;
			btnWriteToDB.Enabled = false;
			((Button)sender).Enabled = false;
		}
		private void btnNext_Click(object sender,EventArgs e) {
			// The reader stays open between clicks, one row per click, so the connection is busy
			// until the last row closes it and enables Write to DB again.
			if(data.Read()) {
				int size = data.GetInt32(data.GetOrdinal("size"));
				// GetFileName drops any directory from the stored name, so "C:\pics\a.jpg" is
				// written as "a.jpg" in the working directory.
				string fileName = Path.GetFileName(data.GetString(data.GetOrdinal("name")));
				byte[] image = new byte[size];
				data.GetBytes(data.GetOrdinal("file"),0,image,0,size);
				FileStream fs = new FileStream(fileName,FileMode.Create,FileAccess.Write);
				fs.Write(image,0,size);
				fs.Close();
				// The old image is disposed only after the new one is assigned, so the box never
				// holds a disposed image.
				Image shown = picDB.BackgroundImage;
				picDB.BackgroundImage = new Bitmap(new MemoryStream(image));
				shown?.Dispose();
			} else {
				// Closing the reader frees the connection for inserts. Load from DB stays
				// disabled.
				data.Close();
				btnWriteToDB.Enabled = true;
				((Button)sender).Enabled = false;
			}
		}
	}
}
