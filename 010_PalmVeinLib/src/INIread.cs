/*
 * Looks up one value in an INI-style text file by section and key, matching both without regard to
 * case and returning the text after "key=" in its original case, or an empty string when nothing
 * matches. The caller's KEY and Variable are passed by ref and come back changed, as "[section]"
 * lowercased and as the lowercased key.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace PalmVein_Lib
{
    [StandardModule]
    internal sealed class INIread
    {
        // 선언 부분
        public static string ReadIniValue(ref string INIpath, ref string KEY, ref string Variable)
        {
            bool inSection = false;
            string lowerLine;
            short FF = checked((short)FileSystem.FreeFile());
            string sline;
            string ReadValue = "";
            KEY = "[" + Strings.LCase(KEY) + "]";
            Variable = Strings.LCase(Variable);
            // Opening in Binary mode and closing again creates the file if it is missing, and
            // setting the attributes to Archive alone clears a read-only flag before the file is
            // read.
            FileSystem.FileOpen(FF, INIpath, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
            FileSystem.FileClose(new int[] { FF });
            FileSystem.SetAttr(INIpath, FileAttribute.Archive);
            FileSystem.FileOpen(FF, INIpath, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
            while (!FileSystem.EOF(FF))
            {
                sline = FileSystem.LineInput(FF);
                lowerLine = Strings.LCase(sline);
                // Any line holding "[" anywhere ends the current section, even if it is not a
                // header.
                if (Strings.InStr(lowerLine, "[", CompareMethod.Binary) != 0)
                {
                    inSection = false;
                }

                // The whole lowercased line must equal "[section]", so leading or trailing spaces
                // around a header stop it from matching.
                if (Operators.CompareString(lowerLine, KEY, false) == 0)
                {
                    inSection = true;
                }

                if (((Strings.InStr(lowerLine, "[", CompareMethod.Binary) == 0) & inSection))
                {
                    // The key must start in column 1 with no space before "="; InStr counts from
                    // 1.
                    if (Strings.InStr(lowerLine, Variable + "=", CompareMethod.Binary) == 1)
                    {
                        // Example: Variable "port" and line "Port=COM3" give Len("port=") = 5, so
                        // Mid from 6 returns "COM3".
                        ReadValue = Strings.Mid(sline, checked(1 + Strings.Len(Variable + "=")));
                        FileSystem.FileClose(new int[] { FF });
                        return ReadValue;
                    }
                }
            }

            FileSystem.FileClose(new int[] { FF });
            return ReadValue;
        }

    }
}
