/*
 * Stores and reads call history rows in a local SQLite database file under the user's
 * application-data folder. The constructor builds one connection string, and every other method
 * opens its own short-lived connection from it, runs one parameterized command and closes it, so
 * no connection or reader is shared between calls. Read methods map the sixteen selected columns
 * onto string properties of CallHistory and return at most 200 rows, highest Id first. Insert and
 * update methods write the same columns, and updates and lookups find rows by UniqueId. Each
 * method other than the constructor catches every exception, logs it and returns null, "", false
 * or nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;
using Galtezo.Logger;
using Galtezo.Properties.Languages;


namespace Galtezo.Model.History
{
    /// <summary>
    /// Gateway to the History table: plain and async versions of select, insert and update, plus
    /// two lookups by UniqueId. Instances hold only the connection string, so any number can exist
    /// side by side and each call is independent.
    /// </summary>
    public class CallHistoryToDatabase
    {
        /// <summary>
        /// Set once in the constructor and read by every method to open a fresh connection; nothing
        /// else assigns it.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Folder of the database file under the roaming application-data folder. The trailing
        /// backslash matters because the constructor appends the file name by plain concatenation,
        /// not Path.Combine.
        /// </summary>
        private readonly string databaseFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\database\");

        private readonly List<CallHistory> callHistoryList = new List<CallHistory>();

        public CallHistoryToDatabase()
        {
            // Produces "Data Source=<folder>\galtezodb.db". Nothing is opened here; the first
            // failure to reach the file surfaces inside whichever method opens a connection first,
            // where it is caught and logged.
            connectionString = "Data Source=" + databaseFilePath + "galtezodb.db";
        }

        /// <summary>
        /// Reads the 200 rows with the highest Id, with no filter, on the calling thread. An empty
        /// table gives an empty list, while any exception gives null, so callers must tell the two
        /// apart.
        /// </summary>
        public List<CallHistory> SelectFromHistory()
        {
            try
            {
                // A new local list on each call, so a list returned earlier is never changed by a
                // later call.
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = connection;
                        // ORDER BY Id DESC with limit 200 makes the newest rows by Id come first
                        // and drops anything older than the 200th row.
                        command.CommandText = "SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History ORDER BY Id DESC limit 200";
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Every column is read with ToString, so a NULL column becomes an
                                // empty string through DBNull.ToString rather than null, and
                                // "True"/"False" flags stay text.
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                    connection.Close();
                }

                // Reached only after the reader is exhausted; zero matching rows returns an empty
                // list, not null.
                return callHistoryList;
            }
            catch (Exception ex)
            {
                // On any failure (missing file or table, unreadable column name) the error is
                // logged and null is returned instead of a partial list.
                Log4Net.log4galtezo.Error("Veritabanına select edilirken hata oldu. SelectFromHistory" + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Same query and mapping as SelectFromHistory, but opening the connection and advancing
        /// rows are awaited. Exceptions are caught inside the task, so the returned task completes
        /// with null on error rather than faulting.
        /// </summary>
        public async Task<List<CallHistory>> SelectFromHistoryAsync()
        {
            try
            {
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    // Awaiting the open lets the caller's thread continue while the connection is
                    // set up.
                    await connection.OpenAsync();

                    using (SQLiteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History ORDER BY Id DESC limit 200";
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // ReadAsync returns false after the last row, which ends the loop just
                            // as Read does in the synchronous version.
                            while (await reader.ReadAsync())
                            {
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                }

                return callHistoryList;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Veritabanına select edilirken hata oldu. SelectFromHistoryAsync" + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Incoming calls only: rows whose Direction is exactly Lang.Incoming, the text the calls
        /// are stored with, newest 200 by Id. It returns null on error.
        /// </summary>
        public List<CallHistory> SelectFromHistoryGelen()
        {
            try
            {
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = "SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History WHERE Direction = @Direction ORDER BY Id DESC limit 200";
                        // Direction is bound as a parameter, so the text of Lang.Incoming is
                        // compared as a value and never becomes part of the SQL.
                        command.Parameters.Add(new SQLiteParameter("@Direction", Lang.Incoming));
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                    connection.Close();
                }

                return callHistoryList;
            }
            catch (Exception ex)
            {
                // Returns null on error, the same convention as the other select methods.
                Log4Net.log4galtezo.Error("Veritabanına select edilirken hata oldu. SelectFromHistoryGelen" + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Outgoing calls only: rows whose Direction is exactly Lang.Outgoing, newest 200 by Id. It
        /// returns null on error.
        /// </summary>
        public List<CallHistory> SelectFromHistoryGiden()
        {
            try
            {
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = "SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History WHERE Direction = @Direction ORDER BY Id DESC limit 200";
                        // Identical to the incoming query except for the bound value,
                        // Lang.Outgoing.
                        command.Parameters.Add(new SQLiteParameter("@Direction", Lang.Outgoing));
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                    connection.Close();
                }

                return callHistoryList;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Veritabanına select edilirken hata oldu.  SelectFromHistoryGiden" + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Returns rows whose CallState is the literal text 'Cancelled', whatever their Direction,
        /// newest 200 by Id. An empty list means no such rows; null means an error was logged.
        /// </summary>
        public List<CallHistory> SelectFromHistoryCevapsız()
        {
            try
            {
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = connection;
                        // The state is written into the SQL text rather than bound, so it must
                        // match the stored CallState text exactly, including case, for a row to
                        // appear.
                        command.CommandText = "SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History WHERE CallState = 'Cancelled' ORDER BY Id DESC limit 200";
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                    connection.Close();
                }

                return callHistoryList;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Veritabanına select edilirken hata oldu. SelectFromHistoryCevapsız" + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Searches Caller, Called or both for a substring. The filter argument chooses the columns
        /// and searchtext is the substring. Returns up to 200 rows, newest by Id, or null on error.
        /// </summary>
        public List<CallHistory> SelectFromHistorySearch(string filter, string searchtext)
        {
            try
            {
                List<CallHistory> callHistoryList = new List<CallHistory>();

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand())
                    {

                        // Maps the UI filter label (Lang.Caller, Lang.Called or Lang.All, as the
                        // history view offers them) to a WHERE clause.
                        if (filter == Lang.Caller)
                        {
                            // The filter variable is reused. From here on it holds a WHERE clause,
                            // not the label that was passed in.
                            filter = "Caller like @SearchText ";
                        }
                        else if (filter == Lang.Called)
                        {
                            filter = "Called like @SearchText ";
                        }
                        else if (filter == Lang.All)
                        {
                            filter = "Caller like @SearchText or Called like @SearchText";
                        }
                        else
                        {
                            // Any other label, including null or an empty string, falls back to
                            // searching Caller only, so the query always has a valid WHERE clause.
                            filter = "Caller like @SearchText ";
                        }

                        command.Connection = connection;
                        // Only the clause chosen above is interpolated. It is always one of the
                        // fixed strings, and the user's text reaches SQLite only through the
                        // @SearchText parameter.
                        command.CommandText = $"SELECT Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML FROM History WHERE {filter} ORDER BY Id DESC limit 200";
                        // Wrapping in % makes LIKE match anywhere in the field. For example,
                        // searchtext "532" becomes "%532%" and matches "05321234567" and "2532". A
                        // null searchtext becomes "%%", which matches every non-NULL value. A % or
                        // _ typed into searchtext also acts as a wildcard.
                        command.Parameters.Add(new SQLiteParameter("@SearchText", "%" + searchtext + "%"));
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                CallHistory call = new CallHistory
                                {
                                    Caller = reader["Caller"].ToString(),
                                    Called = reader["Called"].ToString(),
                                    Date = reader["Date"].ToString(),
                                    Hour = reader["Hour"].ToString(),
                                    CallState = reader["CallState"].ToString(),
                                    ReasonOfState = reader["ReasonOfState"].ToString(),
                                    Direction = reader["Direction"].ToString(),
                                    Duration = reader["Duration"].ToString(),
                                    IsCheckedHistory = reader["IsCheckedHistory"].ToString(),
                                    RemoteCaller = reader["RemoteCaller"].ToString(),
                                    Line = reader["Line"].ToString(),
                                    IsCompleted = reader["IsCompleted"].ToString(),
                                    UniqueId = reader["UniqueId"].ToString(),
                                    endDate = reader["endDate"].ToString(),
                                    endHour = reader["endHour"].ToString(),
                                    CallStateForXAML = reader["CallStateForXAML"].ToString()
                                };

                                callHistoryList.Add(call);
                            }
                        }
                    }
                    connection.Close();
                }

                return callHistoryList;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("SelectFromHistorySearch Veritabanına select edilirken hata oldu. " + ex.ToString()); return null;
            }
        }

        /// <summary>
        /// Returns the Hour stored for the given UniqueId, which is the start time written at
        /// insert. Update methods never change Hour, so it stays the start time. Returns "" when no
        /// row matches or on error.
        /// </summary>
        public string getStartDate(string uniqueid)
        {
            try
            {
                string starttime = "";

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    // Hour is set only by the insert methods; the UPDATE statements leave it
                    // unchanged, which is why this lookup still gives the start time after a call
                    // has been updated.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT hour FROM History WHERE UniqueId = @Value1", connection))
                    {
                        command.Parameters.Add(new SQLiteParameter("@Value1", uniqueid));

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // If several rows share the UniqueId, each Read overwrites starttime,
                            // so the value from the last row returned wins.
                            while (reader.Read())
                            {
                                starttime = reader["hour"].ToString();
                            }
                        }
                    }

                    connection.Close();
                }

                return starttime;
            }
            catch (Exception ex)
            {
                // An error returns "", the same value as "no matching row", so callers cannot
                // distinguish the two.
                Log4Net.log4galtezo.Error("Çağrı start hour alınırken hata oldu. " + ex.ToString()); return "";
            }
        }

        /// <summary>
        /// Reports whether a History row exists for the UniqueId, returning false on both "not
        /// found" and error.
        /// </summary>
        public bool IsRecordExist(string uniqueid)
        {
            try
            {

                int recordCount = 0;

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    // ExecuteScalar returns the first column of the first matching row, or null
                    // when no row matches.
                    using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM History WHERE UniqueId = @Value1", connection))
                    {
                        command.Parameters.Add(new SQLiteParameter("@Value1", uniqueid));
                        // Convert.ToInt32(null) is 0, so no match gives recordCount 0. With a
                        // match, recordCount is the first column's value converted to int, and a
                        // failed conversion throws into the catch below.
                        recordCount = Convert.ToInt32(command.ExecuteScalar());

                    }
                    connection.Close();
                }
                // The answer rests on that single converted value: 0 means no record, anything
                // else means the record exists.
                if (recordCount == 0)
                {
                    return false;

                }
                else
                {
                    return true;
                }



            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false, so a caller choosing between insert and
                // update would take the insert path on failure.
                Log4Net.log4galtezo.Error("Veritabanında kayıt olup olmadıgı kontrol edilirken hata oldu. " + ex.ToString()); return false;
            }
        }



        /// <summary>
        /// Adds one History row from the given values on the calling thread. Nothing is returned. A
        /// failure is logged and the caller continues as if nothing happened, so success can only
        /// be seen in the log or by reading the row back.
        /// </summary>
        public void InsertToHistory(string caller, string called, string direction, string date, string hour, string callstate, string reasonfstate, string callduration, bool ischeckedhistory, string remotepartyid, string line, bool isCompleted, string uniqueid, string endDate, string endHour, string CallStateForXAML)
        {
            try
            {

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    // Column order here differs from the parameter order of the method. For
                    // example, direction is the third argument but goes to Direction as @Value7,
                    // while date and hour are @Value3 and @Value4.
                    string insertQuery = "INSERT INTO History (Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML) VALUES (@Value1, @Value2, @Value3, @Value4, @Value5, @Value6, @Value7, @Value8, @Value9, @Value10, @Value11, @Value12, @Value13, @Value14, @Value15, @Value16)";
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(insertQuery, connection))
                    {
                        // Parameters are matched to the SQL by name, so the @ValueN labels, not
                        // the order of these Add calls, decide which column receives each
                        // argument.
                        command.Parameters.Add(new SQLiteParameter("@Value1", caller));
                        command.Parameters.Add(new SQLiteParameter("@Value2", called));
                        command.Parameters.Add(new SQLiteParameter("@Value3", date));
                        command.Parameters.Add(new SQLiteParameter("@Value4", hour));
                        command.Parameters.Add(new SQLiteParameter("@Value5", callstate));
                        command.Parameters.Add(new SQLiteParameter("@Value6", reasonfstate));
                        command.Parameters.Add(new SQLiteParameter("@Value7", direction));
                        command.Parameters.Add(new SQLiteParameter("@Value8", callduration));
                        // The bool is stored as the text "True" or "False", which the select
                        // methods hand back unchanged as a string.
                        command.Parameters.Add(new SQLiteParameter("@Value9", ischeckedhistory.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value10", remotepartyid));
                        command.Parameters.Add(new SQLiteParameter("@Value11", line));
                        // IsCompleted is stored as the text "True" or "False" from
                        // bool.ToString(), the same form as IsCheckedHistory above.
                        command.Parameters.Add(new SQLiteParameter("@Value12", isCompleted.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value13", uniqueid));
                        command.Parameters.Add(new SQLiteParameter("@Value14", endDate));
                        command.Parameters.Add(new SQLiteParameter("@Value15", endHour));
                        command.Parameters.Add(new SQLiteParameter("@Value16", CallStateForXAML));
                        // ExecuteNonQuery returns the number of rows changed. One inserted row
                        // gives 1, so anything not above zero is logged as a failure.
                        if (command.ExecuteNonQuery() > 0)
                        {
                            Log4Net.log4galtezo.Debug("Data inserted successfully.");
                        }
                        else
                        {
                            Log4Net.log4galtezo.Error("Data insertion failed.");
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Insert errors such as a missing table or a constraint violation are logged here
                // and not rethrown.
                Log4Net.log4galtezo.Error("Veritabanına insert edilirken hata oldu. " + ex.ToString());

            }

        }

        /// <summary>
        /// Async form of InsertToHistory with the same SQL and parameter mapping. Opening and
        /// executing are awaited, and exceptions are logged inside the task, so awaiting it never
        /// throws from the database work.
        /// </summary>
        public async Task InsertHistoryAsync(string caller, string called, string direction, string date, string hour, string callstate, string reasonfstate, string callduration, bool ischeckedhistory, string remotepartyid, string line, bool isCompleted, string uniqueid, string endDate, string endHour, string CallStateForXAML)
        {
            try
            {

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    string insertQuery = "INSERT INTO History (Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML) VALUES (@Value1, @Value2, @Value3, @Value4, @Value5, @Value6, @Value7, @Value8, @Value9, @Value10, @Value11, @Value12, @Value13, @Value14, @Value15, @Value16)";
                    // The connection is opened before the command is created, because
                    // SQLiteCommand needs the open connection when it executes.
                    await connection.OpenAsync();
                    using (SQLiteCommand command = new SQLiteCommand(insertQuery, connection))
                    {
                        command.Parameters.Add(new SQLiteParameter("@Value1", caller));
                        command.Parameters.Add(new SQLiteParameter("@Value2", called));
                        command.Parameters.Add(new SQLiteParameter("@Value3", date));
                        command.Parameters.Add(new SQLiteParameter("@Value4", hour));
                        command.Parameters.Add(new SQLiteParameter("@Value5", callstate));
                        command.Parameters.Add(new SQLiteParameter("@Value6", reasonfstate));
                        command.Parameters.Add(new SQLiteParameter("@Value7", direction));
                        command.Parameters.Add(new SQLiteParameter("@Value8", callduration));
                        command.Parameters.Add(new SQLiteParameter("@Value9", ischeckedhistory.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value10", remotepartyid));
                        command.Parameters.Add(new SQLiteParameter("@Value11", line));
                        command.Parameters.Add(new SQLiteParameter("@Value12", isCompleted.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value13", uniqueid));
                        command.Parameters.Add(new SQLiteParameter("@Value14", endDate));
                        command.Parameters.Add(new SQLiteParameter("@Value15", endHour));
                        command.Parameters.Add(new SQLiteParameter("@Value16", CallStateForXAML));
                        // The awaited row count is checked the same way as in the synchronous
                        // insert: a value above zero is logged as success.
                        if (await command.ExecuteNonQueryAsync() > 0)
                        {
                            Log4Net.log4galtezo.Debug("Data inserted successfully.");
                        }
                        else
                        {
                            Log4Net.log4galtezo.Error("Data insertion failed.");
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // The returned task still completes normally after this logged error.
                Log4Net.log4galtezo.Error("Veritabanına insert edilirken hata oldu. " + ex.ToString());

            }

        }

        /// <summary>
        /// Rewrites the stored row for the given UniqueId with the call's end details. The method
        /// takes no date or hour, so the row's Date and Hour, the start time, stay as inserted. It
        /// never creates a row: a UniqueId with no row only produces the "Data update failed." log.
        /// </summary>
        public void UpdateHistory(string caller, string called, string direction, string callstate, string reasonfstate, string callduration, bool ischeckedhistory, string remotepartyid, string line, bool isCompleted, string uniqueid, string endDate, string endHour, string CallStateForXAML)
        {
            try
            {

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    // Every row whose UniqueId matches is rewritten. CallStateForXAML is bound to
                    // @Value14 and the key to @Value13, which works because binding is by name,
                    // not position.
                    string updateQuery = "UPDATE History SET Caller = @Value1, Called = @Value2, CallState = @Value3, ReasonOfState = @Value4, Direction = @Value5, Duration = @Value6, IsCheckedHistory = @Value7, RemoteCaller = @Value8, Line = @Value9 , IsCompleted = @Value10, endDate = @Value11, endHour = @Value12, CallStateForXAML = @Value14 WHERE UniqueId = @Value13";
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(updateQuery, connection))
                    {
                        command.Parameters.Add(new SQLiteParameter("@Value1", caller));
                        command.Parameters.Add(new SQLiteParameter("@Value2", called));
                        command.Parameters.Add(new SQLiteParameter("@Value3", callstate));
                        command.Parameters.Add(new SQLiteParameter("@Value4", reasonfstate));
                        command.Parameters.Add(new SQLiteParameter("@Value5", direction));
                        command.Parameters.Add(new SQLiteParameter("@Value6", callduration));
                        // Flags are written as "True"/"False" text, the same form the insert
                        // methods store, so updated and inserted rows read back alike.
                        command.Parameters.Add(new SQLiteParameter("@Value7", ischeckedhistory.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value8", remotepartyid));
                        command.Parameters.Add(new SQLiteParameter("@Value9", line));
                        command.Parameters.Add(new SQLiteParameter("@Value10", isCompleted.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value11", endDate));
                        command.Parameters.Add(new SQLiteParameter("@Value12", endHour));
                        // The key parameter for the WHERE clause. If it matches no row, the
                        // statement succeeds but changes 0 rows.
                        command.Parameters.Add(new SQLiteParameter("@Value13", uniqueid));
                        command.Parameters.Add(new SQLiteParameter("@Value14", CallStateForXAML));

                        // A row count of 0 means no row had this UniqueId, and it is logged as an
                        // error, not thrown.
                        if (command.ExecuteNonQuery() > 0)
                        {
                            Log4Net.log4galtezo.Debug("Data update successfully.");
                        }
                        else
                        {
                            Log4Net.log4galtezo.Error("Data update failed.");
                        }
                    }
                    connection.Close();
                }

            }
            catch (Exception ex)
            {
                // Errors are logged here and not rethrown; callers get no signal of a failed
                // update.
                Log4Net.log4galtezo.Error("Veritabanına update ederken hata oldu." + ex.ToString());

            }

        }

        /// <summary>
        /// Async form of UpdateHistory with the same SQL, parameter names and rules. It likewise
        /// leaves Date and Hour untouched and never inserts a missing row.
        /// </summary>
        public async Task UpdateHistoryAsync(string caller, string called, string direction, string callstate, string reasonfstate, string callduration, bool ischeckedhistory, string remotepartyid, string line, bool isCompleted, string uniqueid, string endDate, string endHour, string CallStateForXAML)
        {
            try
            {

                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    // Here the connection is opened before the query text is built; the order does
                    // not matter, since the command only needs the open connection when it runs.
                    await connection.OpenAsync();
                    string updateQuery = "UPDATE History SET Caller = @Value1, Called = @Value2, CallState = @Value3, ReasonOfState = @Value4, Direction = @Value5, Duration = @Value6, IsCheckedHistory = @Value7, RemoteCaller = @Value8, Line = @Value9 , IsCompleted = @Value10, endDate = @Value11, endHour = @Value12, CallStateForXAML = @Value14 WHERE UniqueId = @Value13";
                    using (SQLiteCommand command = new SQLiteCommand(updateQuery, connection))
                    {
                        command.Parameters.Add(new SQLiteParameter("@Value1", caller));
                        command.Parameters.Add(new SQLiteParameter("@Value2", called));
                        command.Parameters.Add(new SQLiteParameter("@Value3", callstate));
                        command.Parameters.Add(new SQLiteParameter("@Value4", reasonfstate));
                        command.Parameters.Add(new SQLiteParameter("@Value5", direction));
                        command.Parameters.Add(new SQLiteParameter("@Value6", callduration));
                        command.Parameters.Add(new SQLiteParameter("@Value7", ischeckedhistory.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value8", remotepartyid));
                        command.Parameters.Add(new SQLiteParameter("@Value9", line));
                        command.Parameters.Add(new SQLiteParameter("@Value10", isCompleted.ToString()));
                        command.Parameters.Add(new SQLiteParameter("@Value11", endDate));
                        command.Parameters.Add(new SQLiteParameter("@Value12", endHour));
                        command.Parameters.Add(new SQLiteParameter("@Value13", uniqueid));
                        command.Parameters.Add(new SQLiteParameter("@Value14", CallStateForXAML));

                        // An awaited count of 0 means no row with this UniqueId existed, and it is
                        // logged as an error.
                        if (await command.ExecuteNonQueryAsync() > 0)
                        {
                            Log4Net.log4galtezo.Debug("Data update successfully.");
                        }
                        else
                        {
                            Log4Net.log4galtezo.Error("Data update failed.");
                        }
                    }
                    connection.Close();
                }

            }
            catch (Exception ex)
            {
                // As in the other async methods, the task completes normally after logging, so
                // awaiting callers see no exception.
                Log4Net.log4galtezo.Error("Veritabanına update ederken hata oldu." + ex.ToString());

            }

        }
    }
}
