using System;
using System.Collections.Generic;
using Extra.Utility;

namespace MiniCSV
{
    /// <summary>
    /// Comma-separated table text read as records over CsvFile. The first row gives the keys, and
    /// each later row becomes one Dictionary of string values. Blank rows are skipped.
    /// </summary>
    public static class Csv
    {
        // 直前のDeserializeで起きたエラー内容 (無ければ空)
        public static string errorMessage = string.Empty;

        // ======================================================
        //  Function
        // ======================================================

        // CSVテキストをレコードリストに変換 (エラー時はnull)
        public static List<object> Deserialize(string _text)
        {
            errorMessage = string.Empty;

            CsvFile file = new CsvFile();

            try
            {
                file.Parse(_text);
            }
            catch (Exception e)
            {
                errorMessage = "can't parse : " + e.Message;
                return null;
            }

            if (file.cells.Length == 0 || IsBlank(file.cells[0]))
            {
                errorMessage = "no header row";
                return null;
            }

            string[] keys = file.cells[0];
            List<object> records = new List<object>();

            for (int row = 1; row < file.cells.Length; row++)
            {
                string[] cells = file.cells[row];

                if (IsBlank(cells))
                {
                    continue;
                }

                // A row must hold one cell per key, so a shifted or cut row is reported, not read.
                if (cells.Length != keys.Length)
                {
                    errorMessage = "row " + (row + 1) + " has " + cells.Length + " cells, header has " + keys.Length;
                    return null;
                }

                Dictionary<string, object> record = new Dictionary<string, object>();

                for (int col = 0; col < keys.Length; col++)
                {
                    record[keys[col]] = cells[col];
                }

                records.Add(record);
            }

            return records;
        }

        // 空行判定 (空セル1つだけの行)
        private static bool IsBlank(string[] _cells)
        {
            return _cells.Length == 1 && _cells[0] == string.Empty;
        }
    }
}
