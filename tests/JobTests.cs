/*
 * Tests MainWindow end to end against the savepic table in a local MySQL test database, with a
 * fresh window and an emptied table for each test. The constructor switches to a new temporary
 * directory and writes a 30 by 20 PNG there as pic.png. It keeps the PNG's bytes to compare with
 * stored rows. Click presses a named window button while a timer answers each other open form.
 * Tests must click in order: connect before write or load, and load before next.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

namespace DBApp {
	// Drives MainWindow as Program starts it; a timer answers the dialogs each click opens.
	public class JobTests: IDisposable {
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own window and
		/// connection.
		/// </summary>
		private MainWindow window = new MainWindow();
		private MySqlConnection con = new MySqlConnection("SERVER=localhost;DATABASE=test;UID=root;PASSWORD=YOUR_PASSWORD;");
		private byte[] picture;
		public JobTests() {
			// Relative names such as pic.png and shown.png resolve inside this fresh directory, so
			// one test's files never reach another.
			Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),Path.GetRandomFileName())).FullName;
			MemoryStream ms = new MemoryStream();
			new Bitmap(30,20).Save(ms,ImageFormat.Png);
			picture = ms.ToArray();
			File.WriteAllBytes("pic.png",picture);
			con.Open();
			// Emptying the table lets row counts and single-row reads start from zero.
			new MySqlCommand("delete from savepic",con).ExecuteNonQuery();
			window.Show();
		}
		public void Dispose() {
			window.Dispose();
			con.Close();
		}
		private T Get<T>(string name) where T: Control {
			// Looks only at the window's direct children; a name not found there gives null.
			return (T)window.Controls[name];
		}
		private void Click(string name,string answer = "OK") {
			// The Forms timer ticks on the UI thread during a dialog's own message loop, so it can
			// reach a dialog that PerformClick is still waiting on.
			using(Timer timer = new Timer { Interval = 100 }) {
				timer.Tick += (s,e) => {
					foreach(Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList()) {
						foreach(ComboBox file in dialog.Controls.OfType<ComboBox>().Where(c => c.Text == "openPic")) {
							file.Text = Path.GetFullPath("pic.png");
						}
						// First throws if the dialog has no button with the answer text.
						dialog.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
					}
				};
				timer.Start();
				Get<Button>(name).PerformClick();
			}
		}
		private int Rows() {
			// Convert.ToInt32 accepts whatever numeric type count(*) comes back as.
			return Convert.ToInt32(new MySqlCommand("select count(*) from savepic",con).ExecuteScalar());
		}
		[Fact]
		public void OpenFileShowsThePictureAndCancelKeepsIt() {
			Click("btnOpen","Cancel");
			Assert.Null(Get<PictureBox>("picFile").BackgroundImage);
			Click("btnOpen","Open");
			Assert.Equal(new Size(30,20),Get<PictureBox>("picFile").BackgroundImage.Size);
		}
		[Fact]
		public void ConnectEnablesWriteAndLoad() {
			Click("btnConnect");
			Assert.True(Get<Button>("btnWriteToDB").Enabled && Get<Button>("btnLoad").Enabled);
		}
		[Fact]
		public void WriteStoresSizePictureAndName() {
			Click("btnConnect");
			Click("btnOpen","Open");
			Click("btnWriteToDB");
			using(MySqlDataReader row = new MySqlCommand("select * from savepic",con).ExecuteReader()) {
				Assert.True(row.Read());
				// Column 0 holds the size, which must equal the PNG's byte count.
				Assert.Equal(picture.Length,row.GetInt32(0));
				Assert.Equal(picture,(byte[])row["file"]);
				Assert.Equal("pic.png",row.GetString(2));
				Assert.False(row.Read());
			}
		}
		[Fact]
		public void LoadEnablesNext() {
			Click("btnConnect");
			Click("btnLoad");
			Assert.True(Get<Button>("btnNext").Enabled);
		}
		[Fact]
		public void NextWritesAndShowsEachRowThenDisablesItself() {
			// Seeds one row, so the first Next shows it and the second finds nothing more.
			MySqlCommand insert = new MySqlCommand("insert into savepic values(@size,@file,'shown.png')",con);
			insert.Parameters.AddWithValue("@size",picture.Length);
			insert.Parameters.AddWithValue("@file",picture);
			insert.ExecuteNonQuery();
			Click("btnConnect");
			Click("btnLoad");
			Click("btnNext");
			Assert.Equal(picture,File.ReadAllBytes("shown.png"));
			Assert.Equal(new Size(30,20),Get<PictureBox>("picDB").BackgroundImage.Size);
			Click("btnNext");
			Assert.False(Get<Button>("btnNext").Enabled);
		}
		[Fact]
		public void WriteBeforeAPictureIsOpenedStoresNothing() {
			Click("btnConnect");
			Click("btnWriteToDB");
			Assert.Equal(0,Rows());
		}
		[Fact]
		public void WriteWaitsUntilNextClosesTheReader() {
			Click("btnConnect");
			Click("btnOpen","Open");
			Click("btnWriteToDB");
			Click("btnLoad");
			Click("btnWriteToDB");
			// While Load's reader is open, the second write adds no row; after two Next calls it
			// does.
			Assert.Equal(1,Rows());
			Click("btnNext");
			Click("btnNext");
			Click("btnWriteToDB");
			Assert.Equal(2,Rows());
		}
	}
}
