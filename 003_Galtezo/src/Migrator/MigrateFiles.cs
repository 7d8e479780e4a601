/*
 * Moves contact and call-history records from older XML files into a SQLite database, then deletes
 * the XML. The constructor builds the connection string and two folder paths: the shared
 * program-data folder the XML is read from, and the per-user VirtualStore copy of that folder.
 * Both migrate methods follow the same path. If the XML file exists, they open one connection,
 * insert one row per element with its own error handling, log the total, then delete both XML
 * copies. The tallies are instance fields that are never reset, so they add up across calls on one
 * instance.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Xml.Linq;
using Galtezo.Logger;

namespace Galtezo.Migrator
{
    public class MigrateFiles
    {
        private readonly string appdatafolderpath;
        private readonly string localappdatafolderpath;
        private readonly string netgsmresourcespath;
        private readonly string localnetgsmresourcespath;
        /// <summary>
        /// Points into the per-user roaming AppData folder and ends with a backslash, so the
        /// constructor can append the file name directly.
        /// </summary>
        private string databaseFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\database\");
        private string? connectionString;
        private int Contacterrorcount;
        private int Contactcountadded;
        private int Historyerrorcount;
        private int Historycountadded;
        public MigrateFiles()
        {
            connectionString = $"Data Source={databaseFilePath}galtezodb.db";
            appdatafolderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            localappdatafolderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            netgsmresourcespath = new Uri(Path.Combine(appdatafolderpath, @"Evbenex\Galtezo\netgsmresources")).LocalPath;
            // Windows file virtualization redirects ProgramData writes from non-elevated processes
            // into this VirtualStore folder, so a second copy of each XML file may live here.
            localnetgsmresourcespath = new Uri(Path.Combine(localappdatafolderpath, @"VirtualStore\ProgramData\Evbenex\Galtezo\netgsmresources")).LocalPath;
        }
        public void MigrateContacts()
        {
            try
            {
                // Only the shared folder is checked. The VirtualStore copy is deleted afterwards
                // but never read.
                if (File.Exists(Path.Combine(netgsmresourcespath, "Phonecontact.xml")))
                {
                    XDocument doc = XDocument.Load(Path.Combine(netgsmresourcespath, "Phonecontact.xml"));

                    using (SQLiteConnection sqLiteConnection = new SQLiteConnection(connectionString))
                    {
                        sqLiteConnection.Open();
                        // Each Contact element becomes one Phonebook row. A failure on one element
                        // is counted, and the loop moves on to the next.
                        foreach (var element in doc.Descendants("Contact"))
                        {
                            try
                            {
                                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO Phonebook (Ad, Soyad, Telefon) " +
                                    $"VALUES (@Value1, @Value2, @Value3);", sqLiteConnection);
                                // Attribute returns null when the element lacks that attribute, so
                                // reading Value throws and the inner catch counts the row as an
                                // error.
                                cmd.Parameters.AddWithValue("@Value1", element.Attribute("FirstName").Value);
                                cmd.Parameters.AddWithValue("@Value2", element.Attribute("LastName").Value);
                                cmd.Parameters.AddWithValue("@Value3", element.Attribute("PhoneNumber").Value);
                                // ExecuteNonQuery returns the number of affected rows, so a single
                                // successful insert gives 1.
                                if (cmd.ExecuteNonQuery() > 0)
                                {
                                    Log4Net.log4galtezo.Info("New Contacts From xml inserted successfully.");
                                    Contactcountadded++;
                                }
                                else
                                {
                                    Log4Net.log4galtezo.Info("New Contacts From xml insertion failed.");
                                    Contacterrorcount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log4Net.log4galtezo.Error("Contacts kayıtları eklenirken hata oldu." + ex.Message);
                                Contacterrorcount++;
                            }
                        }
                        Log4Net.log4galtezo.Info("Toplamda eklenen contact sayısı : " + Contactcountadded.ToString());
                        // Runs after the loop however many rows failed, so failed elements are not
                        // retried on a later call. If loading the XML or opening the connection
                        // throws, this step is skipped and the file stays.
                        File.Delete(Path.Combine(netgsmresourcespath, "Phonecontact.xml"));
                        // File.Delete raises no error for an absent file in an existing folder. If
                        // the folder itself is missing it throws, and the outer catch logs it.
                        File.Delete(Path.Combine(localnetgsmresourcespath, "Phonecontact.xml"));
                    }
                }

            }
            catch (SQLiteException ex)
            {
                // SQLiteException derives from Exception, so this handler must stay above the
                // general one. It sees errors outside the loop, such as a failed open, because
                // errors on single rows are caught inside the loop.
                Log4Net.log4galtezo.Error("Contacts kayıtları eklenirken SQLiteException hata oldu." + ex.Message);
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Contacts kayıtları eklenirken hata oldu." + ex.Message);
            }
        }

        public void MigrateHistory()
        {
            try
            {
                if (File.Exists(Path.Combine(netgsmresourcespath, "History.xml")))
                {
                    XDocument doc = XDocument.Load(Path.Combine(netgsmresourcespath, "History.xml"));

                    using (SQLiteConnection sqLiteConnection = new SQLiteConnection(connectionString))
                    {
                        sqLiteConnection.Open();
                        // One History row per History element, with the same per-element error
                        // counting as for contacts.
                        foreach (var element in doc.Descendants("History"))
                        {
                            try
                            {
                                // The sixteen columns map by position to @Value1 through @Value16,
                                // so any change to the column list must keep the parameter order
                                // in step.
                                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO History (Caller, Called, Date, Hour, CallState, ReasonOfState, Direction, Duration, IsCheckedHistory, RemoteCaller, Line, IsCompleted, UniqueId, endDate, endHour, CallStateForXAML) " +
                                    $"VALUES (@Value1, @Value2, @Value3, @Value4, @Value5, @Value6, @Value7, @Value8, @Value9, @Value10, @Value11, @Value12, @Value13, @Value14, @Value15, @Value16);", sqLiteConnection);
                                cmd.Parameters.AddWithValue("@Value1", element.Attribute("Caller").Value);
                                cmd.Parameters.AddWithValue("@Value2", element.Attribute("Called").Value);
                                cmd.Parameters.AddWithValue("@Value3", element.Attribute("Date").Value);
                                cmd.Parameters.AddWithValue("@Value4", element.Attribute("Hour").Value);
                                cmd.Parameters.AddWithValue("@Value5", element.Attribute("CallState").Value);
                                cmd.Parameters.AddWithValue("@Value6", element.Attribute("ReasonOfState").Value);
                                cmd.Parameters.AddWithValue("@Value7", element.Attribute("Direction").Value);
                                cmd.Parameters.AddWithValue("@Value8", element.Attribute("Duration").Value);
                                cmd.Parameters.AddWithValue("@Value9", element.Attribute("IsCheckedHistory").Value);
                                cmd.Parameters.AddWithValue("@Value10", element.Attribute("RemoteCaller").Value);
                                cmd.Parameters.AddWithValue("@Value11", element.Attribute("Line").Value);
                                // IsCompleted, UniqueId, endDate and endHour have no source
                                // attribute, so each is filled with a single space.
                                cmd.Parameters.AddWithValue("@Value12", " ");
                                cmd.Parameters.AddWithValue("@Value13", " ");
                                cmd.Parameters.AddWithValue("@Value14", " ");
                                cmd.Parameters.AddWithValue("@Value15", " ");
                                // The CallStateForXAML column is filled from the attribute named
                                // CallStateForXML.
                                cmd.Parameters.AddWithValue("@Value16", element.Attribute("CallStateForXML").Value);
                                if (cmd.ExecuteNonQuery() > 0)
                                {
                                    Log4Net.log4galtezo.Info("New Histories From xml inserted successfully.");
                                    Historycountadded++;
                                }
                                else
                                {
                                    Log4Net.log4galtezo.Info("New Histories From xml insertion failed.");
                                    Historyerrorcount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log4Net.log4galtezo.Error("History kayıtları eklenirken hata oldu." + ex.Message);
                                Historyerrorcount++;
                            }
                        }
                        Log4Net.log4galtezo.Info("Toplamda eklenen history sayısı : " + Historycountadded.ToString());
                        // As with contacts, both XML copies are deleted once the loop ends, even
                        // if some rows were counted as errors.
                        File.Delete(Path.Combine(netgsmresourcespath, "History.xml"));
                        File.Delete(Path.Combine(localnetgsmresourcespath, "History.xml"));
                    }
                }

            }
            catch (SQLiteException ex)
            {
                Log4Net.log4galtezo.Error("History kayıtları eklenirken SQLiteException hata oldu." + ex.Message);
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("History kayıtları eklenirken hata oldu." + ex.Message);
            }
        }
    }
}
