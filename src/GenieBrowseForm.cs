using System;
using System.Windows.Forms;

namespace GenieBrowse
{
	/// <summary>
	/// The window where site codes are added, edited and deleted.
	/// </summary>
	public class GenieBrowseForm : Form
	{
		// The grid is unbound: Mono's grid bound to a DataTable fails when a user adds a row.
		private DataGridView _grid = new DataGridView();
		private Button _save = new Button();

		public GenieBrowseForm()
		{
			Text = "Browse";
			Width = 600;
			Height = 400;
			_grid.Dock = DockStyle.Fill;
			_grid.Columns.Add("Name", "Name");
			_grid.Columns.Add("URL", "URL");
			_grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			_save.Text = "Save";
			_save.Dock = DockStyle.Bottom;
			_save.Click += new EventHandler(Save_Click);
			Controls.Add(_grid);
			Controls.Add(_save);
		}

		protected override void OnLoad(EventArgs e)
		{
			// Load fires at each ShowDialog, so the grid always starts from the current table.
			_grid.Rows.Clear();
			foreach (var entry in BrowsePlugin.BrowseDataTable)
			{
				_grid.Rows.Add(entry.Name, entry.URL);
			}
			base.OnLoad(e);
		}

		private void Save_Click(object sender, EventArgs e)
		{
			BrowsePlugin.BrowseDataTable.Clear();
			foreach (DataGridViewRow row in _grid.Rows)
			{
				if (!row.IsNewRow)
				{
					// An empty cell is stored as "", since /browse reads both values as strings.
					BrowsePlugin.BrowseDataTable.Rows.Add(Convert.ToString(row.Cells[0].Value), Convert.ToString(row.Cells[1].Value));
				}
			}
			BrowsePlugin.SaveSettings();
			Close();
		}
	}
}
