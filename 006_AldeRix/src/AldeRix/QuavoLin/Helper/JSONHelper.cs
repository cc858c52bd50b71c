/*
 * Turns objects, data readers and data tables into JSON text, and JSON text back into objects.
 * Serialize and Deserialize use DataContractJsonSerializer on the runtime type.
 * AnonymousObject_toJson uses JavaScriptSerializer, so plain and anonymous objects work without
 * data-contract attributes. The two GetJson overloads build text by hand for only the requested
 * columns. They put names and values in single quotes and turn every value into a string through
 * Common.ConvertToString.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using AldeRix.VelneVik;
namespace AldeRix.QuavoLin.Helper
{
    /// <summary>
    /// convert any object to josn format
    /// </summary>
    public class JSONHelper
    {
        #region ConvertingJson

        /// <summary>
        /// convert object to json
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <param name="obj">object name</param>
        /// <returns>json result</returns>
        public static string Serialize<T>(T obj)
        {
            // The serializer is built from obj.GetType() rather than typeof(T), so a derived
            // instance is written with its real type's members. A null obj throws here.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject(ms, obj);
            string retVal = string.Empty;
            // WriteObject on a stream writes UTF-8, so the bytes are decoded as UTF-8. ToArray
            // copies only the bytes written, not the stream's spare buffer.
            retVal = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            ms.Dispose();
            return retVal;
        }

        /// <summary>
        /// convert json to object
        /// </summary>
        /// <typeparam name="T">object name</typeparam>
        /// <param name="json">object</param>
        /// <returns>object</returns>
        public static T Deserialize<T>(string json)
        {
            // T needs a public parameterless constructor. This instance only supplies the runtime
            // type for the serializer and is then replaced by the parsed result.
            T obj = Activator.CreateInstance<T>();
            // The text is encoded as UTF-16 (Encoding.Unicode) rather than UTF-8. The JSON reader
            // accepts either encoding, so the bytes still parse.
            MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json));
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            obj = (T)serializer.ReadObject(ms);
            ms.Close();
            ms.Dispose();
            return obj;
        }
        #endregion

        /// <summary>
        /// convert an object with or without properties (annonymous) to json
        /// </summary>
        /// <param name="oObject">object</param>
        /// <returns>object</returns>
        public static string AnonymousObject_toJson(object oObject)
        {
            string sJson = string.Empty;
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer Jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                sJson = Jss.Serialize(oObject);
            }
            catch (Exception _ex)
            {
                // A serializer failure is passed on to the caller rather than turned into an empty
                // string.
                throw (_ex);
            }
            return sJson;
        }

        /// <summary>
        /// parses the json string and returns an empty data table
        /// </summary>
        /// <param name="json">string</param>
        /// <returns>data table</returns>
        public static DataTable GetDatatable(string json)
        {
            DataTable dt = new DataTable();
            System.Web.Script.Serialization.JavaScriptSerializer objJSON = new System.Web.Script.Serialization.JavaScriptSerializer();
            object oObject = objJSON.Deserialize(json, typeof(object));

            return dt;
        }

        /// <summary>
        /// to convert data base value to string
        /// </summary>
        /// <param name="reader">data base value</param> 
        /// <param name="columns">string</param>
        /// <returns>string</returns>
        public static string GetJson(IDataReader reader, params string[] columns)
        {
            StringBuilder jsonString = new StringBuilder();
            bool _exists = false;
            // A null reader, or one with no columns, gives an empty array "[]" without reading any
            // rows.
            if (reader == null || reader.FieldCount == 0)
            {
                jsonString.Append("null");
                return "[]";
            }
            jsonString.Append("[");
            while (reader.Read())
            {
                jsonString.Append("{");
                // Output follows the order of the columns argument, not the reader's field order.
                // Example: columns {"Name","Id"} with a row Id=5, Name=Ann gives
                // {'Name':'Ann','Id':'5'}. Names that match no field are skipped.
                foreach (string col in columns)
                {
                    for (int j = 0; j < reader.FieldCount; j++)
                    {
                        if (reader.GetName(j) == col)
                        {
                            // Marks that a value, and so a trailing comma, has been written. The
                            // flag is not reset between rows.
                            _exists = true;
                            // Convert.ToString turns DBNull into an empty string before
                            // Common.ConvertToString runs, so database nulls come out as ''.
                            jsonString.Append("'" + reader.GetName(j) + "':'"
                                                + Common.ConvertToString(Convert.ToString(reader.GetValue(j)))
                                                + "',");
                        }
                    }
                }
                if (_exists)
                    jsonString.Remove(jsonString.Length - 1, 1);
                jsonString.Append("},");
            }
            // The reader is closed once all rows are read, so the caller cannot use it afterwards.
            reader.Close();
            // Drops the comma after the last row. With no rows the builder holds only "[", so the
            // result is "[]".
            if (jsonString[jsonString.Length - 1] == ',')
                jsonString.Remove(jsonString.Length - 1, 1);
            jsonString.Append("]");
            return jsonString.ToString();
        }

        /// <summary>
        /// data table to string
        /// </summary>
        /// <param name="dt">data table </param>
        /// <param name="columns">string</param>
        /// <returns>string</returns>
        public static string GetJson(DataTable dt, string[] columns)
        {
            StringBuilder jsonString = new StringBuilder();
            bool _exists = false;
            // Unlike the reader overload, a null or empty table gives an empty string rather than
            // "[]".
            if (dt == null || dt.Rows.Count == 0)
            {
                jsonString.Append("null");
                return "";
            }
            jsonString.Append("[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonString.Append("{");
                foreach (string col in columns)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (dt.Columns[j].ColumnName == col)
                        {
                            _exists = true;
                            // The value is read from the current row by column name, so a column
                            // in columns that the table lacks never reaches this indexer.
                            jsonString.Append("'" + col + "':'"
                                                + Common.ConvertToString(Convert.ToString(dt.Rows[i][col]))
                                                 + "',");
                        }
                    }
                }
                if (_exists)
                    jsonString.Remove(jsonString.Length - 1, 1);
                jsonString.Append("},");
            }
            // A table with at least one row always ends with "},", so the last character is
            // removed without checking. Example: two rows with columns {"Id"} give
            // [{'Id':'1'},{'Id':'2'}].
            jsonString.Remove(jsonString.Length - 1, 1);
            jsonString.Append("]");
            return jsonString.ToString();
        }
    }

}
