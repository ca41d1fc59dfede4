using System.Collections.Generic;
using System.Text;

/// <summary>
/// A CSV table read from text: fields split by commas, one row a line. A field in double quotes
/// may hold commas, line breaks and doubled quotes (""). Empty lines are skipped; a cell missing
/// from a short row reads as "".
/// </summary>
public class ZHCSVLoader
{
    private readonly List<List<string>> rows = new List<List<string>>();

    /// <summary>
    /// Reads the whole text (any line ends), replacing what was read before.
    /// </summary>
    public void ReadMultiLine(string text)
    {
        rows.Clear();

        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        // Whether the current line has any character yet, so empty lines make no row.
        bool lineStarted = false;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];

            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
                continue;
            }

            if (c == '"')
            {
                quoted = true;
                lineStarted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
                lineStarted = true;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;

                if (lineStarted)
                {
                    row.Add(field.ToString());
                    rows.Add(row);
                    row = new List<string>();
                }
                field.Length = 0;
                lineStarted = false;
            }
            else
            {
                field.Append(c);
                lineStarted = true;
            }
        }

        if (lineStarted)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
    }

    /// <summary>
    /// Number of rows read.
    /// </summary>
    public int GetRow()
    {
        return rows.Count;
    }

    /// <summary>
    /// Column of the first cell of that row equal to value, or -1.
    /// </summary>
    public int GetFirstIndexAtRow(string value, int row)
    {
        return rows[row].IndexOf(value);
    }

    public string GetValueAt(int column, int row)
    {
        List<string> cells = rows[row];
        return column < cells.Count ? cells[column] : string.Empty;
    }
}
