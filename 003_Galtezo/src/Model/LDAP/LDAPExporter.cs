/*
 * Exports directory entries to a fixed file in the roaming application data folder, chosen by a
 * numeric format code, overwriting any earlier export, then logs and returns the count. Format 1
 * lets CsvHelper write every public property of DirectoryData; format 2 writes only the name and
 * telephone number columns with ClosedXML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ClosedXML.Excel;
using CsvHelper;
using LDAPClient.Internal.Domain.Models;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.LDAP
{
    /// <summary>
    /// Writes the entries of an LDAP search to %APPDATA%\GaltezoLDAP.csv (format 1) or
    /// %APPDATA%\GaltezoLDAP.xlsx (format 2), beside the BLF export, and returns how many were
    /// written.
    /// </summary>
    public static class LDAPExporter
    {
        public static int LDAPExporterControl(List<DirectoryData> list, int format)
        {
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (format == 1)
                {
                    // StreamWriter creates or truncates the file, so no rows are left over from a
                    // longer earlier export.
                    using (var writer = new StreamWriter(Path.Combine(folder, "GaltezoLDAP.csv")))
                    using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                    {
                        csv.WriteRecords(list);
                    }
                    log4galtezo.Info("LDAP kayıtları csv'ye aktarıldı: " + list.Count);
                    return list.Count;
                }
                if (format == 2)
                {
                    using (var workbook = new XLWorkbook())
                    {
                        var sheet = workbook.Worksheets.Add("LDAP");
                        sheet.Cell(1, 1).Value = nameof(DirectoryData.Name);
                        sheet.Cell(1, 2).Value = nameof(DirectoryData.TelephoneNumber);
                        // Row 1 holds the headers, so entry i goes to row i + 2; two entries fill
                        // rows 2 and 3.
                        for (int i = 0; i < list.Count; i++)
                        {
                            sheet.Cell(i + 2, 1).Value = list[i].Name;
                            sheet.Cell(i + 2, 2).Value = list[i].TelephoneNumber;
                        }
                        workbook.SaveAs(Path.Combine(folder, "GaltezoLDAP.xlsx"));
                    }
                    log4galtezo.Info("LDAP kayıtları excel'e aktarıldı: " + list.Count);
                    return list.Count;
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("LDAP kayıtları dışarı aktarılırken hata oldu. " + ex);
            }
            // Any other format code returns 0 without writing anything. Failures, such as a null
            // list, are logged and also return 0, so a result of 0 does not tell an empty export
            // from an error.
            return 0;
        }
    }
}
