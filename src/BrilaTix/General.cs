/*
 * Static helpers shared across the program. They convert between .NET strings and native String
 * structures reached through unsafe pointers, and make small path checks with FileInfo. They also
 * draw an icon onto a bitmap, add a string to an ArrayList only if no case-insensitive match is
 * present, and parse numbers so that bad input gives 0 rather than an exception. No method keeps
 * state.
 */
using System;
using System.Collections;

namespace BrilaTix
{
    public partial class General
    {
        /// <summary>
        /// Builds a temporary native string from source and copies it into dest with PGString_Copy.
        /// The temporary is then released with PGString_Delete. dest is cast to a String pointer,
        /// so it must point at one.
        /// </summary>
        public unsafe static void NETString_To_PGString(string source, void* dest)
        {
            MiveBex_Framework.Collections.String* temp = (MiveBex_Framework.Collections.String*)(NETString_To_PGString(source));

            Module1.PGString_Copy((MiveBex_Framework.Collections.String*)dest, temp);
            Module1.PGString_Delete(temp);
        }
        
        /// <summary>
        /// Returns a new native String as void*. Null and empty input both get a String from
        /// PGString_New with nothing assigned. Otherwise the characters go into a buffer one char
        /// longer than the text, ending in a zero char, and that buffer is assigned.
        /// </summary>
        public unsafe static void* NETString_To_PGString(string source)
        {
            MiveBex_Framework.Collections.String* tempString;

            if (source != null)
            {
                if (source.Length > 0)
                {
                    char[] cs = source.ToCharArray();

                    // The size is in bytes: for "abc" it is (3 + 1) * 2 = 8, room for three UTF-16
                    // chars and the closing zero.
                    char* p = (char*)Module1.@new((uint)((source.Length + 1) * sizeof(char)));

                    for (int i = 0; i < source.Length; i++)
                        p[i] = cs[i];
                    p[source.Length] = (char)0;

                    tempString = Module1.PGString_New();
                    Module1.PGString_Assign(tempString, p);
                }
                else
                {
                    tempString = Module1.PGString_New();
                }
            }
            else
            {
                tempString = Module1.PGString_New();
            }

            return tempString;
        }

        public unsafe static string PGString_To_NETString(MiveBex_Framework.Collections.String* source)
        {
            // Copies exactly length chars from chars, so no terminator is needed and embedded zero
            // chars are kept.
            return new string(source->chars, 0, source->length);
        }

        /// <summary>
        /// Returns false for null or empty input; otherwise returns FileInfo.Exists, which is false
        /// for a directory path.
        /// </summary>
        public static bool FileExist(string source)
        {
            if (source != null)
            {
                if (source.Length > 0)
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(source);

                    return file.Exists;
                }
            }

            return false;
        }

        public static bool IsADirectory(string filename)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(filename);

            return (file.Attributes & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory;
        }

        /// <summary>
        /// Returns the containing directory with a trailing backslash. "C:\a\b.txt" gives "C:\a\",
        /// and "C:\b.txt" gives "C:\" unchanged, because the root already ends in one.
        /// </summary>
        public static string GetPath(string pathname)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(pathname);

            string path = file.DirectoryName;

            if (!path.EndsWith("\\"))
                path += "\\";

            return path;
        }

        /// <summary>
        /// Returns the text after the last backslash, so "C:\a\b.txt" gives "b.txt". A name with no
        /// backslash comes back whole, a trailing backslash gives an empty string, and forward
        /// slashes are not split on.
        /// </summary>
        public static string GetFilename(string pathname)
        {
            int index = pathname.LastIndexOf("\\");

            if (index >= 0 && index < pathname.Length)
            {
                return pathname.Substring(index + 1);
            }

            return pathname;
        }

        /// <summary>
        /// Draws the icon onto a new 32-bit ARGB bitmap of the icon's size, so its transparency is
        /// kept. The Sync flush finishes drawing before the Graphics is disposed, and the caller
        /// owns the returned bitmap.
        /// </summary>
        public static System.Drawing.Bitmap GetBitmapFromIcon(System.Drawing.Icon icon)
        {
            System.Drawing.Bitmap bitmap;
            System.Drawing.Graphics g;

            bitmap = new System.Drawing.Bitmap(icon.Width, icon.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            g = System.Drawing.Graphics.FromImage(bitmap);

            g.DrawIcon(icon, 0, 0);
            g.Flush(System.Drawing.Drawing2D.FlushIntention.Sync);
            g.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Does a linear, case-insensitive check before adding: with "Red" in the list, "RED" is
        /// not added. Items that are not strings compare as null.
        /// </summary>
        public static void AddUniqueStringToList(ArrayList list, string str)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (String.Compare((list[i] as string), str, true) == 0)
                {
                    return;
                }
            }

            list.Add(str);
        }

        /// <summary>
        /// Overflowing text such as "3000000000" and badly formed text such as "12a" both give 0,
        /// so a stored 0 cannot be told apart from a failed parse.
        /// </summary>
        public static int ToInt32(string str)
        {
            int result;

            try
            {
                result = Convert.ToInt32(str);
            }
            catch (System.OverflowException)
            {
                result = 0;
            }
            catch (System.FormatException)
            {
                result = 0;
            }
            catch (System.ArgumentNullException)
            {
                result = 0;
            }

            return result;
        }

        public static float ToFloat(string str)
        {
            float result;

            // A newly created NumberFormatInfo does not depend on culture, so "1.5" parses as 1.5
            // whatever the machine's culture is.
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.CurrencyDecimalSeparator = ".";

            try
            {
                result = Convert.ToSingle(str, format);
            }
            catch (System.OverflowException)
            {
                result = 0;
            }
            catch (System.FormatException)
            {
                result = 0;
            }
            catch (System.ArgumentNullException)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Reads digits left to right and shifts four bits per character. "1F" is lowered to "1f",
        /// giving 0*16+1 = 1 and then 1*16+15 = 31. A character outside 0-9 and a-f still shifts
        /// but adds nothing, so "1g" gives 16, and an empty string gives 0.
        /// </summary>
        public static int ToHexInt(string str)
        {
            int result = 0;
            str = str.ToLower();

            if (str.Length > 0)
            {
                do
                {
                    result <<= 4;

                    if (str.StartsWith("1")) result += 1;
                    if (str.StartsWith("2")) result += 2;
                    if (str.StartsWith("3")) result += 3;
                    if (str.StartsWith("4")) result += 4;
                    if (str.StartsWith("5")) result += 5;
                    if (str.StartsWith("6")) result += 6;
                    if (str.StartsWith("7")) result += 7;
                    if (str.StartsWith("8")) result += 8;
                    if (str.StartsWith("9")) result += 9;
                    if (str.StartsWith("a")) result += 10;
                    if (str.StartsWith("b")) result += 11;
                    if (str.StartsWith("c")) result += 12;
                    if (str.StartsWith("d")) result += 13;
                    if (str.StartsWith("e")) result += 14;
                    if (str.StartsWith("f")) result += 15;

                    str = str.Substring(1);
                } while (str.Length > 0);
            }

            return result;
        }

        /// <summary>
        /// "X" plus digits sets the minimum width, so ToHexString(255, 4) gives "00FF". A negative
        /// value prints all eight two's-complement digits, so -1 gives "FFFFFFFF".
        /// </summary>
        public static string ToHexString(int value, int digits)
        {
            return value.ToString("X" + digits);
        }
    }
}
