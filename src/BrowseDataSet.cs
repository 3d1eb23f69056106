using System.Data;

namespace GenieBrowse
{
	/// <summary>
	/// The typed DataSet for browse definitions: a site code (Name) and its address (URL).
	/// </summary>
	public class BrowseDataSet : DataSet
	{
		public class BrowseTableDataTable : TypedTableBase<BrowseTableRow>
		{
			public BrowseTableDataTable()
			{
				TableName = "BrowseTable";
				Columns.Add("Name", typeof(string));
				Columns.Add("URL", typeof(string));
			}

			// Rows added or read from the file are built as typed rows, so LINQ sees Name and URL.
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new BrowseTableRow(builder);
			}
		}

		public class BrowseTableRow : DataRow
		{
			internal BrowseTableRow(DataRowBuilder builder) : base(builder)
			{
			}

			public string Name
			{
				get
				{
					return (string)this["Name"];
				}
			}

			public string URL
			{
				get
				{
					return (string)this["URL"];
				}
			}
		}
	}
}
