/*
 * Sets one key in an INI file by reading the whole file into a string, editing that string, and
 * writing the file back. Matching is done on a lowercased copy (sCOMI), while the edits are
 * applied to the original-case text (sCOMI_old) at the same positions. A missing section is
 * appended at the end with the key. A missing key is inserted as the first line under the header,
 * and an existing key has its value replaced. Afterwards the text is tidied and written out, and
 * the method always returns null.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace PalmVein_Lib
{
    [StandardModule]
    internal sealed class INIwrite
    {
        // 선언 부분
        public static object WriteIniValue(ref string INIpath, ref string PutKey, ref string PutVariable, ref string PutValue)
        {
            short sectionEnd;
            short FF = checked((short)FileSystem.FreeFile());
            // The header pattern carries a leading CRLF and a trailing CR, so it only matches a
            // header that stands on its own line. Example: PutKey "Net" gives "\r\n[net]\r" with
            // sLENGTH 8.
            string tKEY = "\r\n[" + Strings.LCase(PutKey) + "]\r";
            short sLENGTH = checked((short)Strings.Len(tKEY));
            // The leading "\n" means the key only matches at the start of a line.
            string sVARI = "\n" + Strings.LCase(PutVariable) + "=";
            short lineEnd;
            short tLOC;
            FileSystem.FileOpen(FF, INIpath, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
            FileSystem.FileClose(new int[] { FF });
            FileSystem.SetAttr(INIpath, FileAttribute.Archive);
            FileSystem.FileOpen(FF, INIpath, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
            string sCOMI_old = FileSystem.InputString(FF, checked((int)FileSystem.LOF(FF)));
            // setup crlf before and [] after sCOMI to make certain we will 
            // perform all the sCOMI functions requested
            sCOMI_old = "\r\n" + sCOMI_old + "[]";
            FileSystem.FileClose(new int[] { FF });
            string sCOMI = Strings.LCase(sCOMI_old);
            // Gives the 1-based position of the CR before the header, or 0 if the section is
            // absent.
            short tKEYloc = checked((short)Strings.InStr(sCOMI, tKEY, CompareMethod.Binary));
            if ((tKEYloc == 0))
            {
                // Removes the "[]" sentinel before the new section is appended.
                sCOMI_old = Strings.Left(sCOMI_old, checked(Strings.Len(sCOMI_old) - 2));
                sCOMI_old = sCOMI_old + "\r\n\r\n[" + PutKey + "]\r\n" + PutVariable + "=" + PutValue;
            }
            else
            {
                // sectionEnd is the first "[" after the header, which marks the end of this section. The
                // "[]" added above ensures there always is one.
                sectionEnd = checked((short)Strings.InStr(checked((short)unchecked(tKEYloc + sLENGTH)), sCOMI, "[", CompareMethod.Binary));
                // The search runs past the section's end, so a hit is only valid if it comes
                // before sectionEnd. When nothing is found it returns 0, which is less than
                // tKEYloc, so the test below also treats that as "key missing".
                tLOC = checked((short)Strings.InStr(tKEYloc, sCOMI, sVARI, CompareMethod.Binary));
                if (((tLOC > sectionEnd | tLOC < tKEYloc)))
                {
                    sCOMI_old = Strings.Left(sCOMI_old, checked(Strings.Len(sCOMI_old) - 2));
                    // tKEYloc + sLENGTH is the LF after the header's CR, so Left keeps the header
                    // line complete. The new "key=value" line is placed there, and the rest
                    // resumes one character later.
                    sCOMI_old = Strings.Left(sCOMI_old, checked((short)unchecked(tKEYloc + sLENGTH))) + PutVariable + "=" + PutValue + "\r\n" + Strings.Mid(sCOMI_old, checked((short)unchecked(tKEYloc + sLENGTH) + 1));
                }
                else
                {
                    sCOMI_old = Strings.Left(sCOMI_old, checked(Strings.Len(sCOMI_old) - 2));
                    // lineEnd is the CR ending the old line. The text from lineEnd onward is kept, so only
                    // the value is replaced.
                    lineEnd = checked((short)Strings.InStr(tLOC, sCOMI_old, "\r", CompareMethod.Binary));
                    // tLOC points at the LF before the key, so Left keeps everything up to its
                    // line. If no CR follows, the key was on the last line and nothing is appended
                    // after the value.
                    sCOMI_old = Strings.Left(sCOMI_old, tLOC) + PutVariable + "=" + PutValue + (lineEnd == 0 ? "" : Strings.Mid(sCOMI_old, lineEnd));
                }
            }

            // Drops the CR of the CRLF added at the start. The LF left behind is removed by the
            // leading-trim loop below.
            sCOMI_old = Strings.Mid(sCOMI_old, 2);
            // Collapses any run of blank lines to a single blank line.
            while ((Strings.InStr(sCOMI_old, "\r\n\r\n\r\n", CompareMethod.Binary) != 0))
            {
                sCOMI_old = Strings.Replace(sCOMI_old, "\r\n\r\n\r\n", "\r\n\r\n", 1, -1, CompareMethod.Binary);
            }

            // With a binary compare, every trailing character whose code is at most CR is
            // stripped, including LF and tab but not space.
            while ((Operators.CompareString(Strings.Right(sCOMI_old, 1), "\r", false) <= 0))
            {
                sCOMI_old = Strings.Left(sCOMI_old, checked(Strings.Len(sCOMI_old) - 1));
            }

            while ((Operators.CompareString(Strings.Left(sCOMI_old, 1), "\r", false) <= 0))
            {
                sCOMI_old = Strings.Mid(sCOMI_old, 2);
            }

            // Output mode truncates the file. PrintLine then adds one line break after the text.
            FileSystem.FileOpen(FF, INIpath, OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
            FileSystem.PrintLine(FF, new object[] { sCOMI_old });
            FileSystem.FileClose(new int[] { FF });
            return null;
        }
    }
}
