using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace RGCommon
{
	/// <summary>
	/// A comma-separated table whose first line is the header. Rows are the lines after it, from 0;
	/// blank lines are skipped. Double-quoted fields may hold commas, line breaks and "" for a quote.
	/// Numbers use the invariant culture; an empty cell reads as 0 or false.
	/// </summary>
	public class CSVTable
	{
		public class Row
		{
			readonly CSVTable table;
			readonly string[] cells;

			internal Row(CSVTable table, string[] cells)
			{
				this.table = table;
				this.cells = cells;
			}

			public string GetColumn(int index) { return cells[index]; }
			public string GetColumn(string header) { return cells[table.ColumnIndex(header)]; }

			public int GetColumnInt(int index) { return ToInt(GetColumn(index)); }
			public int GetColumnInt(string header) { return ToInt(GetColumn(header)); }
			public float GetColumnFloat(string header) { return ToFloat(GetColumn(header)); }
			public bool GetColumnBool(int index) { return ToBool(GetColumn(index)); }
			public bool GetColumnBool(string header) { return ToBool(GetColumn(header)); }

			/// <summary>True when the column exists in this row and its cell is not blank.</summary>
			public bool HasValue(int index)
			{
				return index >= 0 && index < cells.Length && cells[index].Trim().Length > 0;
			}

			/// <summary>True when the table has this header and the row's cell under it is not blank.</summary>
			public bool NotEmpty(string header)
			{
				return table.HasHeader(header) && HasValue(table.ColumnIndex(header));
			}

			static int ToInt(string s)
			{
				return s.Trim().Length == 0 ? 0 : int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}

			static float ToFloat(string s)
			{
				return s.Trim().Length == 0 ? 0f : float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			static bool ToBool(string s)
			{
				s = s.Trim();
				return s.Length > 0 && s != "0" && (s == "1" || bool.Parse(s));
			}
		}

		readonly Dictionary<string, int> headers = new Dictionary<string, int>();
		readonly List<Row> rows = new List<Row>();

		/// <summary>Number of rows after the header.</summary>
		public int NumRows { get { return rows.Count; } }

		public Row GetRow(int index) { return rows[index]; }

		public bool HasHeader(string header) { return headers.ContainsKey(header); }

		/// <summary>
		/// Reads the TextAsset at this Resources path; throws FileNotFoundException when there is none.
		/// </summary>
		public void LoadFromResources(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset == null)
				throw new FileNotFoundException("No CSV resource at " + path, path);
			Parse(asset.text);
		}

		int ColumnIndex(string header)
		{
			int index;
			if (!headers.TryGetValue(header, out index))
				throw new ArgumentException("No column " + header);
			return index;
		}

		void Parse(string text)
		{
			headers.Clear();
			rows.Clear();
			List<string[]> lines = Split(text.TrimStart('\uFEFF'));
			if (lines.Count == 0)
				return;
			string[] header = lines[0];
			for (int i = 0; i < header.Length; i++)
				if (!headers.ContainsKey(header[i].Trim()))
					headers.Add(header[i].Trim(), i);
			for (int i = 1; i < lines.Count; i++)
			{
				string[] cells = lines[i];
				if (cells.Length < header.Length)
				{
					int length = cells.Length;
					Array.Resize(ref cells, header.Length);
					for (int c = length; c < cells.Length; c++)
						cells[c] = "";
				}
				rows.Add(new Row(this, cells));
			}
		}

		static List<string[]> Split(string text)
		{
			List<string[]> lines = new List<string[]>();
			List<string> line = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i <= text.Length; i++)
			{
				char c = i < text.Length ? text[i] : '\n';
				if (quoted && i < text.Length)
				{
					if (c != '"')
						cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						cell.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					line.Add(cell.ToString());
					cell.Length = 0;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					line.Add(cell.ToString());
					cell.Length = 0;
					if (line.Exists(s => s.Trim().Length > 0))
						lines.Add(line.ToArray());
					line.Clear();
				}
				else
					cell.Append(c);
			}
			return lines;
		}
	}
}
