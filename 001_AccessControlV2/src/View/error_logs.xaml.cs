/*
 * Lists rows of the Ac_ErrorLog table in a grid, filtered by exception category and created-date
 * range, and lets the user export the shown rows or delete every row. On load, GetExceptionData
 * appends the distinct categories to a combo list that starts with an '---All---' entry of value
 * '0'. GetErrorlogsData('0') then fills the grid with the newest 50 rows. A search re-runs
 * GetErrorlogsData with the combo text and keeps the returned list in ocErrorlogs, which the
 * export button reads. GetErrorlogsData also switches between the export panel and the no-records
 * border.
 */
using AccessControl_V2.Entity;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using Common = AccessControl_V2.Helpers.Common;

namespace AccessControl_V2.View
{
    public partial class error_logs : Page
    {
        #region declaration
        /// <summary>
        /// Rows currently bound to dgErrorlog; replaced on each load or search and read by the
        /// export button, so export writes what the most recent query returned.
        /// </summary>
        List<ErrorLogs> ocErrorlogs;

        /// <summary>
        /// Items behind cmbException; each comboxItem pairs a display text with a value, and
        /// categories use the same text for both, so the selected text doubles as the filter value.
        /// </summary>
        List<comboxItem> cmbExceptiondata = new List<comboxItem>();
        #endregion

        #region constructor
        public error_logs()
        {
            InitializeComponent();
            this.Loaded += error_logs_Loaded;
            // Added here, before Loaded appends the categories, so '---All---' stays the first
            // item; its value '0' is what Loaded selects and what GetErrorlogsData treats as the
            // default 50-row view.
            cmbExceptiondata.Add(new comboxItem("---All---", "0"));
        }
        #endregion

        #region events

        #region page loaded
        /// <summary>
        /// Order matters: the combo list must be filled before it becomes ItemsSource. The first
        /// grid load passes '0' rather than the combo text, giving the newest 50 rows unfiltered.
        /// </summary>
        void error_logs_Loaded(object sender, RoutedEventArgs e)
        {
            GetExceptionData();
            cmbException.ItemsSource = cmbExceptiondata;
            cmbException.DisplayMemberPath = "ComboDisplay";
            cmbException.SelectedValuePath = "ComboValue";
            cmbException.SelectedValue = "0";
            ocErrorlogs = GetErrorlogsData("0");
            dgErrorlog.ItemsSource = ocErrorlogs;
        }
        #endregion

        #region dropdown exception data binding
        /// <summary>
        /// Appends one item per distinct non-null category to cmbExceptiondata, sorted by the first
        /// column. If the query fails, the list keeps only the entries already in it.
        /// </summary>
        void GetExceptionData()
        {
            OleDbConnection oOleDbConnection = Common.getOleDbConnection();
            try
            {
                oOleDbConnection.Open();

                OleDbCommand oOleDbCommand = new OleDbCommand();
                // Both aliases read the same column, so each item's display text and value are
                // identical; this is what lets btnSearch pass cmbException.Text as the category.
                oOleDbCommand.CommandText = "SELECT distinct Erlo_ExceptionCategory AS Coma_Name,Erlo_ExceptionCategory AS Coma_Id FROM Ac_ErrorLog Where Erlo_ExceptionCategory IS NOT NULL Order by 1";
                oOleDbCommand.CommandType = CommandType.Text;
                oOleDbCommand.Connection = oOleDbConnection;

                OleDbDataReader oDataReader = oOleDbCommand.ExecuteReader();

                if (oDataReader != null && oDataReader.HasRows)
                {
                    while (oDataReader.Read())
                    {
                        cmbExceptiondata.Add(new comboxItem(Convert.ToString(oDataReader["Coma_Name"]), Convert.ToString(oDataReader["Coma_Id"])));
                    }
                    oDataReader.Close();
                }
            }
            catch (Exception ex)
            {
                // Error popups are suppressed whenever ApplicationVariables.ScreenOption contains
                // 'No'.
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.Message);
            }
            finally
            {
                if (oOleDbConnection != null)
                {
                    oOleDbConnection.Close();
                    oOleDbConnection.Dispose();
                }
            }
        }
        #endregion

        #region error logs data binding
        /// <summary>
        /// Builds one of four queries from the category argument and the two date pickers, and maps
        /// each row to an ErrorLogs item. Exceptions are swallowed, so any failure returns an empty
        /// list and shows the no-records border.
        /// </summary>
        List<ErrorLogs> GetErrorlogsData(string exceptionCategory)
        {
            List<ErrorLogs> ocErrors = new List<ErrorLogs>();
            OleDbConnection oOleDbConnection = Common.getOleDbConnection();
            try
            {
                oOleDbConnection.Open();

                OleDbCommand oOleDbCommand = new OleDbCommand();
                oOleDbCommand.Parameters.Clear();


                // Branches in order: '0' gives the newest 50 rows unfiltered; '---All---' with
                // both date texts gives every row in the range; another category with both date
                // texts empty filters by category only; otherwise, with both dates selected,
                // category and range are combined. When no branch matches, for example '---All---'
                // with one date, the command runs with no text, which throws and is caught, so an
                // empty list comes back.
                if (exceptionCategory == "0")
                {
                    oOleDbCommand.CommandText = "SELECT Top 50 Ac_ErrorLog.Erlo_Id,Ac_ErrorLog.Erlo_ErrorMessage,Ac_ErrorLog.Erlo_MachineId,Ac_ErrorLog.Erlo_CreatedDate," +
                                     "Ac_ErrorLog.Erlo_TenantId,Ac_ErrorLog.Erlo_SoftwareVersion,Ac_ErrorLog.Erlo_ExceptionCategory,Ac_ErrorLog.Erlo_EventId,Ac_ErrorLog.Erlo_Sync_Type" +
                                     " FROM Ac_ErrorLog Order by 1 DESC;";
                }
                else if (exceptionCategory == "---All---" && dtFromDate.Text != "" && dtToDate.Text != "")
                {
                    // The parameters are formatted 'yyyy-MM-dd', the same zero-padded
                    // year-month-day shape the SQL format produces, so Between compares strings
                    // whose order follows date order, with both ends included.
                    oOleDbCommand.CommandText = "SELECT Ac_ErrorLog.Erlo_Id,Ac_ErrorLog.Erlo_ErrorMessage,Ac_ErrorLog.Erlo_MachineId,Ac_ErrorLog.Erlo_CreatedDate," +
                                    "Ac_ErrorLog.Erlo_TenantId,Ac_ErrorLog.Erlo_SoftwareVersion,Ac_ErrorLog.Erlo_ExceptionCategory,Ac_ErrorLog.Erlo_EventId,Ac_ErrorLog.Erlo_Sync_Type" +
                                    " FROM Ac_ErrorLog WHERE format(Ac_ErrorLog.Erlo_CreatedDate,'yyyy-mm-dd') Between @fromdate And @todate ORDER BY 1 DESC;";
                    // OleDb binds parameters by position, not by name, so these AddWithValue calls
                    // must stay in the same order as the placeholders in the SQL.
                    oOleDbCommand.Parameters.AddWithValue("@fromdate", dtFromDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    oOleDbCommand.Parameters.AddWithValue("@todate", dtToDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                }
                else if (exceptionCategory != "---All---" && dtFromDate.Text == "" && dtToDate.Text == "")
                {
                    oOleDbCommand.CommandText = "SELECT Ac_ErrorLog.Erlo_Id,Ac_ErrorLog.Erlo_ErrorMessage,Ac_ErrorLog.Erlo_MachineId,Ac_ErrorLog.Erlo_CreatedDate," +
                                    "Ac_ErrorLog.Erlo_TenantId,Ac_ErrorLog.Erlo_SoftwareVersion,Ac_ErrorLog.Erlo_ExceptionCategory,Ac_ErrorLog.Erlo_EventId,Ac_ErrorLog.Erlo_Sync_Type" +
                                    " FROM Ac_ErrorLog WHERE Ac_ErrorLog.Erlo_ExceptionCategory = @ExceptionCategory ORDER BY 1 DESC;";
                    oOleDbCommand.Parameters.AddWithValue("@ExceptionCategory", exceptionCategory);
                }
                else if (dtFromDate.SelectedDate.HasValue && dtToDate.SelectedDate.HasValue)
                {
                    oOleDbCommand.CommandText = "SELECT Ac_ErrorLog.Erlo_Id,Ac_ErrorLog.Erlo_ErrorMessage,Ac_ErrorLog.Erlo_MachineId,Ac_ErrorLog.Erlo_CreatedDate," +
                                    "Ac_ErrorLog.Erlo_TenantId,Ac_ErrorLog.Erlo_SoftwareVersion,Ac_ErrorLog.Erlo_ExceptionCategory,Ac_ErrorLog.Erlo_EventId,Ac_ErrorLog.Erlo_Sync_Type" +
                                    " FROM Ac_ErrorLog WHERE  Ac_ErrorLog.Erlo_ExceptionCategory = @ExceptionCategory AND format(Ac_ErrorLog.Erlo_CreatedDate,'yyyy-mm-dd') Between @fromdate And @todate ORDER BY 1 DESC;";
                    // Category is added first because it comes before the dates in the WHERE
                    // clause; positional binding depends on this order.
                    oOleDbCommand.Parameters.AddWithValue("@ExceptionCategory", exceptionCategory);
                    oOleDbCommand.Parameters.AddWithValue("@fromdate", dtFromDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    oOleDbCommand.Parameters.AddWithValue("@todate", dtToDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                }

                oOleDbCommand.CommandType = CommandType.Text;
                oOleDbCommand.Connection = oOleDbConnection;
                OleDbDataReader oDataReader = oOleDbCommand.ExecuteReader();
                if (oDataReader != null && oDataReader.HasRows)
                {
                    while (oDataReader.Read())
                    {
                        ErrorLogs oErrorLogs = new ErrorLogs();
                        oErrorLogs.ErrorId = Convert.ToInt32(oDataReader["Erlo_Id"]);
                        // The value is read as text and parsed back with the current culture, then
                        // displayed as two-digit day, abbreviated month, four-digit year and a
                        // 12-hour time with AM/PM.
                        var CreatedDate = Convert.ToDateTime(Convert.ToString(oDataReader["Erlo_CreatedDate"]));
                        oErrorLogs.CreatedDate = CreatedDate.ToString("dd MMM yyyy hh:mm tt");
                        oErrorLogs.ErrorMessage = Convert.ToString(oDataReader["Erlo_ErrorMessage"]);
                        oErrorLogs.MachineId = Convert.ToString(oDataReader["Erlo_MachineId"]);
                        oErrorLogs.SoftwareVersion = Convert.ToString(oDataReader["Erlo_SoftwareVersion"]);
                        oErrorLogs.ExceptionCategory = Convert.ToString(oDataReader["Erlo_ExceptionCategory"]);
                        ocErrors.Add(oErrorLogs);

                    }
                }
                oDataReader.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oOleDbConnection != null)
                {
                    oOleDbConnection.Close();
                    oOleDbConnection.Dispose();
                }
            }

            // Runs after finally, so it applies on success and on failure: any rows show the
            // export panel, and none show the no-records border.
            if (ocErrors.Count > 0)
            {
                dpExport.Visibility = Visibility.Visible;
                brdrecordstatus.Visibility = Visibility.Collapsed;
            }
            else
            {
                dpExport.Visibility = Visibility.Collapsed;
                brdrecordstatus.Visibility = Visibility.Visible;
            }
            return ocErrors;
        }
        #endregion

        #region search button
        /// <summary>
        /// Rejects a From date later than the To date. With both dates empty and '---All---'
        /// selected it reloads the default 50-row view. Every other case passes the combo text to
        /// GetErrorlogsData, which picks its query from the date pickers.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (dtFromDate.Text != "" && dtToDate.Text != "")
            {
                if (Convert.ToDateTime(dtFromDate.Text) > Convert.ToDateTime(dtToDate.Text))
                {
                    MessageBox.Show("From date should be less than to date.", "Date Exception");
                    return;
                }
            }
            else
            {
                if (cmbException.Text == "---All---" && dtFromDate.Text == "" && dtToDate.Text == "")
                {
                    ocErrorlogs = GetErrorlogsData("0");
                    dgErrorlog.ItemsSource = ocErrorlogs;
                    return;
                }

            }
            // An empty combo text becomes '0' and so gets the unfiltered 50-row view.
            ocErrorlogs = GetErrorlogsData(string.IsNullOrEmpty(cmbException.Text) ? "0" : cmbException.Text);
            dgErrorlog.ItemsSource = ocErrorlogs;


        }
        #endregion

        #region export to excel
        /// <summary>
        /// Exports ocErrorlogs, the rows of the last load or search, through the generic
        /// ExportToExcel helper.
        /// </summary>
        private void btnExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            ExportToExcel<ErrorLogs, List<ErrorLogs>> oExpExcel = new ExportToExcel<ErrorLogs, List<ErrorLogs>>();
            oExpExcel.dataToPrint = ocErrorlogs;
            oExpExcel.GenerateReport();
        }
        #endregion

        /// <summary>
        /// Deletes every row of Ac_ErrorLog with no filter or confirmation, then empties the grid
        /// and shows the no-records border. On failure the grid stays as it was. The category list
        /// is not reloaded, so old categories remain in the combo.
        /// </summary>
        private void btnclearlog_Click(object sender, RoutedEventArgs e)
        {
            OleDbConnection oOleDbConnection = Common.getOleDbConnection();
            try
            {
                oOleDbConnection.Open();

                OleDbCommand oOleDbCommand = new OleDbCommand();
                oOleDbCommand.Parameters.Clear();
                // No WHERE clause, so the whole table is emptied.
                oOleDbCommand.CommandText = "DELETE * FROM Ac_ErrorLog;";
                oOleDbCommand.CommandType = CommandType.Text;
                oOleDbCommand.Connection = oOleDbConnection;
                oOleDbCommand.ExecuteNonQuery();



                dgErrorlog.ItemsSource = null;

                dpExport.Visibility = Visibility.Collapsed;
                brdrecordstatus.Visibility = Visibility.Visible;

            }
            catch (Exception ex)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.Message.ToString(), "Clear Error Log");
            }
            finally
            {
                if (oOleDbConnection != null)
                {
                    oOleDbConnection.Close();
                    oOleDbConnection.Dispose();
                }
            }
        }
        #endregion

    }
}
