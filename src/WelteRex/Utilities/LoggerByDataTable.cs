using System.Data;

namespace WelteRex.Utilities;

/// <summary>
/// A log of the lines a command reports, held in a table for the command to show at its end.
/// </summary>
public static class LoggerByDataTable
{
    public static DataTable Table { get; private set; } = NewTable(false);

    private static bool _addTime;
    private static bool _writeToConsole;

    /// <summary>
    /// Starts the log, empty unless append; addTime stamps each line and writeToConsole echoes it.
    /// </summary>
    public static void Init(bool addTime, bool writeToConsole, bool append)
    {
        if (!append)
        {
            Table = NewTable(addTime);
        }

        _addTime = addTime;
        _writeToConsole = writeToConsole;
    }

    public static void WriteLine(string line)
    {
        var row = Table.NewRow();
        row["Message"] = line;
        if (_addTime)
        {
            row["Time"] = DateTime.Now;
        }

        Table.Rows.Add(row);
        if (_writeToConsole)
        {
            Console.WriteLine(line);
        }
    }

    public static List<string> GetLines()
    {
        return Table.Rows.Cast<DataRow>().Select(r => (string) r["Message"]).ToList();
    }

    private static DataTable NewTable(bool addTime)
    {
        var table = new DataTable("Log");
        table.Columns.Add("Message", typeof(string));
        if (addTime)
        {
            table.Columns.Add("Time", typeof(DateTime));
        }

        return table;
    }
}
