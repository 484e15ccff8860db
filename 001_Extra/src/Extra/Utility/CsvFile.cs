/*
 * Converts between CSV text and a jagged array of strings. Parse walks the text one character at a
 * time, switching between quoted and unquoted modes to build fields and rows. Export writes the
 * array back out, quoting fields that need it and ending every row with "\r\n".
 */
using System;
using System.Collections.Generic;

namespace Extra.Utility
{
    public class CsvFile
    {
        /// <summary>
        /// Each inner array is one row of fields, and rows may differ in length.
        /// </summary>
        public string[][] cells;

        // ======================================================
        //  Constructor
        // ======================================================

        public CsvFile()
        {

        }

        public CsvFile(string _text)
        {
            Parse(_text);
        }

        // ======================================================
        //  Function
        // ======================================================

        // CSVファイルパース
        public void Parse(string _text)
        {
            var rows = new List<string[]>();
            var cells = new List<string>();
            // This is true between an opening and a closing quote, where commas and newlines are
            // kept as text.
            var inField = false;
            var field = string.Empty;

            // 改行コード調整
            _text = _text.Replace("\r\n", "\n");

            // 末尾に\nがなければ追加 (empty text stays empty and gives no rows)
            if (_text.Length > 0 && _text[_text.Length - 1] != '\n')
            {
                // Because the text now ends in '\n', the last row is flushed by the '\n' case. A
                // quote is also never the final character, so the lookahead at i + 1 stays in
                // range.
                _text += '\n';
            }

            for (int i = 0; i < _text.Length; i++)
            {
                if (inField)
                {
                    char t = _text[i];

                    if (t == '\"')
                    {
                        // A doubled quote inside quotes adds one quote: "a""b" gives a"b.
                        if (_text[i + 1] == '\"')
                        {
                            field += _text[++i];
                        }
                        else
                        {
                            // Characters after the closing quote, up to the next comma or newline,
                            // are added to the same field.
                            inField = false;
                        }
                    }
                    else
                    {
                        field += _text[i];
                    }
                }
                else
                {
                    switch (_text[i])
                    {
                        // A quote can open part way through a field: ab"c,d"e gives the single
                        // field abc,de.
                        case '\"':
                            inField = true;
                            break;
                        case ',':
                            cells.Add(field);
                            field = string.Empty;
                            break;
                        case '\n':
                            // Every row ends with at least one field, so a blank line becomes a
                            // row holding one empty string.
                            cells.Add(field);
                            field = string.Empty;
                            rows.Add(cells.ToArray());
                            cells = new List<string>();
                            break;
                        default:
                            field += _text[i];
                            break;
                    }
                }
            }

			// If a quote is never closed, the rest of the text goes into the pending field, and
			// that field and its row are not added.
			this.cells = rows.ToArray ();
        }

        public string Export()
        {
            string text = string.Empty;

            // Requires cells to be set, either by Parse or by assigning it.
            for (int row = 0; row < cells.Length; row++)
            {
                for (int col = 0; col < cells[row].Length; col++)
                {
                    string cell = cells[row][col].Replace("\"", "\"\"");

                    // For example, cells {"a", "b,c"} and {"x\"y"} export as a,"b,c" and "x""y",
                    // each followed by "\r\n".
                    if (cell.Contains(",") || cell.Contains("\"") || cell.Contains("\n"))
                    {
                        cell = "\"" + cell + "\"";
                    }

                    text = text + cell + ",";
                }

                // This removes the trailing comma, which relies on every row having at least one
                // cell, as every row from Parse does.
                text = text.Remove(text.Length - 1) + "\r\n";
            }

            return text;
        }
    }
}
