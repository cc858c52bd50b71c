using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace AccessControl_V2.Helpers
{
    /// <summary>
    /// Writes a list to a spreadsheet file (tab-separated, opened by Excel): one column per public
    /// property of T, a header row of property names, then one row per item. The file is saved to
    /// the user's Documents folder and opened with the program registered for it.
    /// </summary>
    public class ExportToExcel<T, TList> where TList : List<T>
    {
        public TList dataToPrint;

        public string GenerateReport()
        {
            PropertyInfo[] columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            StringBuilder sheet = new StringBuilder();
            sheet.AppendLine(string.Join("\t", Array.ConvertAll(columns, c => c.Name)));
            if (dataToPrint != null)
            {
                foreach (T item in dataToPrint)
                    sheet.AppendLine(string.Join("\t", Array.ConvertAll(columns, c => Convert.ToString(c.GetValue(item, null)).Replace("\t", " ").Replace("\r", " ").Replace("\n", " "))));
            }
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), typeof(T).Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls");
            File.WriteAllText(file, sheet.ToString(), Encoding.Unicode);
            try
            {
                System.Diagnostics.Process.Start(file);
            }
            catch (Exception)
            {
            }
            return file;
        }
    }
}
