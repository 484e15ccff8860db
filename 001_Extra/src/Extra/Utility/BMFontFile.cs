/*
 * Reads the text form of a BMFont descriptor into objects: Parse splits the text into lines, Split
 * breaks each line into space-separated words while keeping quoted values whole, and the first
 * word picks which nested record class parses the rest as key=value pairs. The info, common, page
 * and chars records are each held once, while every char line adds a glyph to charList. After all
 * lines are read, Parse sets minYoffset to the smallest glyph yoffset. isValid reports whether all
 * four single records were found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Extra.Utility
{
    public class BMFontFile
    {
        [Serializable]
        public class Info
        {
            public string face = "(FontFace)";
            public int size = 1;
            public int bold = 0;
            public int italic = 0;
            public string charset = string.Empty;
            public int unicode = 1;
            public int stretchH = 1;
            public int smooth = 1;
            public int aa = 1;
            public int[] padding = new int[4];
            public int[] spacing = new int[2];
            public int outline = 1;

            /// <summary>
            /// Word 0 is the record tag, so keys start at index 1. Only the text after the first
            /// '=' is parsed. Unknown keys are skipped, and fields whose key is absent keep their
            /// defaults. A known key with no '=' throws IndexOutOfRangeException. Example:
            /// face="Arial" size=32 gives face Arial and size 32.
            /// </summary>
            public Info(string[] _words)
            {
                for (int i = 1; i < _words.Length; i++)
                {
                    string[] keyValue = _words[i].Split(new char[] { '=' });

                    switch (keyValue[0])
                    {
                        case "face": face = ParseStr(keyValue[1]); break;
                        case "size": size = ParseInt(keyValue[1]); break;
                        case "bold": bold = ParseInt(keyValue[1]); break;
                        case "italic": italic = ParseInt(keyValue[1]); break;
                        case "charset": charset = ParseStr(keyValue[1]); break;
                        case "unicode": unicode = ParseInt(keyValue[1]); break;
                        case "stretchH": stretchH = ParseInt(keyValue[1]); break;
                        case "smooth": smooth = ParseInt(keyValue[1]); break;
                        case "aa": aa = ParseInt(keyValue[1]); break;
                        // The array length follows the value, so "1,2" replaces the default
                        // four-element padding with two elements.
                        case "padding": padding = ParseAry(keyValue[1]); break;
                        case "spacing": spacing = ParseAry(keyValue[1]); break;
                        case "outline": outline = ParseInt(keyValue[1]); break;
                    }
                }
            }
        }

        public class Common
        {
            public int lineHeight = 32;
            public int baseSize = 24;
            public int scaleW = 2048;
            public int scaleH = 2048;
            public int pages = 1;
            public int packed = 0;
            public int alphaChnl = 2;
            public int redChnl = 4;
            public int greenChnl = 4;
            public int blueChnl = 4;

            /// <summary>
            /// Uses the same key=value scheme as Info; keys not present leave the defaults shown
            /// above.
            /// </summary>
            public Common(string[] _words)
            {
                for (int i = 1; i < _words.Length; i++)
                {
                    string[] keyValue = _words[i].Split(new char[] { '=' });

                    switch (keyValue[0])
                    {
                        case "lineHeight": lineHeight = ParseInt(keyValue[1]); break;
                        // The descriptor's key is "base", and its value is kept in baseSize.
                        case "base": baseSize = ParseInt(keyValue[1]); break;
                        case "scaleW": scaleW = ParseInt(keyValue[1]); break;
                        case "scaleH": scaleH = ParseInt(keyValue[1]); break;
                        case "pages": pages = ParseInt(keyValue[1]); break;
                        case "packed": packed = ParseInt(keyValue[1]); break;
                        case "alphaChnl": alphaChnl = ParseInt(keyValue[1]); break;
                        case "redChnl": redChnl = ParseInt(keyValue[1]); break;
                        case "greenChnl": greenChnl = ParseInt(keyValue[1]); break;
                        case "blueChnl": blueChnl = ParseInt(keyValue[1]); break;
                    }
                }
            }
        }

        public class Page
        {
            public int id;
            public string file;

            public Page(string[] _words)
            {
                for (int i = 1; i < _words.Length; i++)
                {
                    string[] keyValue = _words[i].Split(new char[] { '=' });

                    switch (keyValue[0])
                    {
                        case "id": id = ParseInt(keyValue[1]); break;
                        case "file": file = ParseStr(keyValue[1]); break;
                    }
                }
            }
        }

        /// <summary>
        /// count is stored as read and is never compared with charList.Count.
        /// </summary>
        public class Chars
        {
            public int count;

            public Chars(string[] _words)
            {
                for (int i = 1; i < _words.Length; i++)
                {
                    string[] keyValue = _words[i].Split(new char[] { '=' });

                    switch (keyValue[0])
                    {
                        case "count": count = ParseInt(keyValue[1]); break;
                    }
                }
            }
        }

        public class Char
        {
            public int id;
            public int x;
            public int y;
            public int width;
            public int height;
            public int xoffset;
            public int yoffset;
            public int xadvance;
            public int page;
            public int chnl;

            /// <summary>
            /// Fields with no key on the line stay 0.
            /// </summary>
            public Char(string[] _words)
            {
                for (int i = 1; i < _words.Length; i++)
                {
                    string[] keyValue = _words[i].Split(new char[] { '=' });

                    switch (keyValue[0])
                    {
                        case "id": id = ParseInt(keyValue[1]); break;
                        case "x": x = ParseInt(keyValue[1]); break;
                        case "y": y = ParseInt(keyValue[1]); break;
                        case "width": width = ParseInt(keyValue[1]); break;
                        case "height": height = ParseInt(keyValue[1]); break;
                        case "xoffset": xoffset = ParseInt(keyValue[1]); break;
                        case "yoffset": yoffset = ParseInt(keyValue[1]); break;
                        case "xadvance": xadvance = ParseInt(keyValue[1]); break;
                        case "page": page = ParseInt(keyValue[1]); break;
                        case "chnl": chnl = ParseInt(keyValue[1]); break;
                    }
                }
            }
        }

        //========================================

        public Info info;
        public Common common;
        public Page page;
        public Chars chars;
        public List<Char> charList = new List<Char>();
        /// <summary>
        /// Holds the smallest yoffset over charList, set at the end of Parse. It is 9999 when no
        /// char lines were read.
        /// </summary>
        public int minYoffset = 0;

        //========================================

        public BMFontFile()
        {

        }

        public BMFontFile(string _text)
        {
            Parse(_text);
        }

        public bool isValid
        {
            get
            {
                // Char lines are not required, so a descriptor with no glyphs still counts as
                // valid.
                return info != null && common != null && page != null && chars != null;
            }
        }

        public void Parse(string _text)
        {
            // Lines end at '\n' or '\r', so no '\r' of a "\r\n" file stays on a last quoted value
            // such as file="a.png"; the empty pieces between are skipped.
            string[] lines = _text.Split(new char[] { '\r', '\n' });

            for (int i = 0; i < lines.Length; i++)
            {
                // Splitting "\r\n" leaves empty strings between the two separators, and this check
                // drops them.
                if (lines[i] != string.Empty)
                {
                    string[] words = Split(lines[i]);

                    if (words.Length > 0)
                    {
                        switch (words[0])
                        {
                            // A repeated info, common, page or chars line replaces the earlier
                            // object. charList is never cleared, so calling Parse a second time
                            // appends to the glyphs already held.
                            case "info": info = new Info(words); break;
                            case "common": common = new Common(words); break;
                            case "page": page = new Page(words); break;
                            case "chars": chars = new Chars(words); break;
                            case "char": charList.Add(new Char(words)); break;
                            // Kerning lines are matched only to be ignored, and any other tag
                            // falls through unhandled.
                            case "kernings": break;
                            case "kerning": break;
                        }
                    }
                }
            }

            // This runs only after every char line has been added, so the minimum covers all
            // glyphs.
            minYoffset = CharMinYoffset();
        }

        /// <summary>
        /// Returns the words of one line split on spaces, except inside double quotes. For example,
        /// char id=65 face="A B" gives char, id=65 and face="A B".
        /// </summary>
        static string[] Split(string _line)
        {
            List<string> words = new List<string>();
            bool tag = false;
            int index = 0;

            // The added space ends the last word through the space branch, so no word is left
            // unflushed after the loop.
            _line += ' ';

            for (int i = 0; i < _line.Length; i++)
            {
                if (tag)
                {
                    // Inside quotes, only a closing quote matters, so spaces there do not end the
                    // word.
                    if (_line[i] == '"')
                    {
                        tag = false;
                    }
                }
                else
                {
                    if (_line[i] == '"')
                    {
                        tag = true;
                    }
                    else if (_line[i] == ' ')
                    {
                        words.Add(_line.Substring(index, i - index));

                        // Skips a run of spaces so repeated spaces add no empty words. index then
                        // marks the first non-space character as the start of the next word, and
                        // trailing spaces run to the end without adding a word.
                        for (; i < _line.Length; i++)
                        {
                            if (_line[i] != ' ')
                            {
                                break;
                            }
                        }

                        index = i;
                    }
                }
            }

            return words.ToArray();
        }

        static int ParseInt(string _str)
        {
            // Accepts a leading minus, as in yoffset=-2. It throws FormatException on text that is
            // not an integer and OverflowException outside the int range.
            return Int32.Parse(_str);
        }

        static string ParseStr(string _str)
        {
            // Drops the first and last characters, so "\"font.png\"" becomes font.png. A value
            // shorter than two characters throws ArgumentOutOfRangeException.
            return _str.Substring(1, _str.Length - 2);
        }

        static int[] ParseAry(string _str)
        {
            // For example, "1,2,3,4" becomes {1, 2, 3, 4}.
            string[] ary = _str.Split(new char[] { ',' });
            int[] result = new int[ary.Length];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Int32.Parse(ary[i]);
            }

            return result;
        }

        int CharMinYoffset()
        {
            // 9999 is the start value and is returned unchanged for an empty list. For yoffsets 5,
            // 2, 7, the result is 2.
            int minYoffset = 9999;

            for (int i = 0; i < charList.Count; i++)
            {
                if (minYoffset > charList[i].yoffset)
                {
                    minYoffset = charList[i].yoffset;
                }
            }

            return minYoffset;
        }
    }
}
