using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        /// <summary>
        /// The index of the table that holds the rows in the DataSet an export procedure returns.
        /// The export procedures return their rows as the first result set.
        /// </summary>
        public static int? GetExportDsDataTableIndex(string spName)
        {
            return 0;
        }

        /// <summary>
        /// Writes a queued report's procedure, table index, display columns, name and parameters as one XML
        /// string, for the report queue to run the procedure later. A parameter named in datetimeKeysList is
        /// marked as a date and carries its side of the range ("from"/"to") from dateRelativeDef, so that a
        /// relative value is turned into the start or the end of its period when the report runs.
        /// </summary>
        public static string Generate_MySqlParameters_XML(string spName, int? dsTableIndex, string displayColumns, string reportName,
            MySqlParameter[] procParameters, List<string> datetimeKeysList, Hashtable dateRelativeDef)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartElement("Report");
                writer.WriteElementString("SpName", spName);
                writer.WriteElementString("DsTableIndex", Convert.ToString(dsTableIndex));
                writer.WriteElementString("DisplayColumns", displayColumns);
                writer.WriteElementString("ReportName", reportName);
                writer.WriteStartElement("Parameters");
                foreach (MySqlParameter param in procParameters)
                {
                    writer.WriteStartElement("Parameter");
                    writer.WriteAttributeString("Name", param.ParameterName);
                    bool isDate = datetimeKeysList != null && datetimeKeysList.Contains(param.ParameterName);
                    writer.WriteAttributeString("Type", isDate ? "datetime" : "value");
                    if (isDate && dateRelativeDef != null && dateRelativeDef.ContainsKey(param.ParameterName))
                        writer.WriteAttributeString("Relative", Convert.ToString(dateRelativeDef[param.ParameterName]));
                    if (param.Value == null || param.Value == DBNull.Value)
                        writer.WriteAttributeString("IsNull", "true");
                    else if (param.Value is DateTime)
                        writer.WriteString(((DateTime)param.Value).ToString("yyyy-MM-dd HH:mm:ss"));
                    else
                        writer.WriteString(Convert.ToString(param.Value));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return sb.ToString();
        }
    }
}
