using System;
using MySql.Data.MySqlClient;
using System.Windows.Forms;

namespace DBApp {
	class DBConnect {
		private MySqlConnection con;
		public DBConnect() {
			string connectionString = "SERVER=localhost; DATABASE=test ;UID=root;PASSWORD=YOUR_PASSWORD;";
			// On failure the connection stays closed; MainWindow enables its buttons by its State.
			try {
				con = new MySqlConnection(connectionString);
				con.Open();
				MessageBox.Show("Connection Successful");
			} catch(Exception) {
				MessageBox.Show("Connection Failed");
			}
		}
		public MySqlConnection getConnection() {
			return con;
		}
	}
}
