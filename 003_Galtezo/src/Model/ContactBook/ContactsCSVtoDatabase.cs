using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.ContactBook
{
    /// <summary>
    /// Imports contacts from a CSV file with the Phonebook's own columns (Ad, Soyad, Telefon in
    /// its header line) into the contact book.
    /// </summary>
    public class ContactsCSVtoDatabase
    {
        private readonly ContactsToDatabase contactsToDatabase = new ContactsToDatabase();

        /// <summary>Asks for the file, as the BLF upload does, and imports it.</summary>
        public void csvtodatabase()
        {
            try
            {
                using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.Filter = "CSV Files (*.csv)|*.csv";
                    openFileDialog.Multiselect = false;
                    openFileDialog.Title = "Galtezo Rehber Verisi Seçimi";
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        csvtodatabase(openFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Csv dosyası seçilirken hata oldu. " + ex);
            }
        }

        /// <summary>Adds every row of the file to the contact book and returns how many were added.</summary>
        public int csvtodatabase(string filePath)
        {
            int added = 0;
            try
            {
                using (var reader = new StreamReader(filePath))
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    foreach (Contacts contact in csv.GetRecords<Contacts>().ToList())
                    {
                        added += contactsToDatabase.InsertToContacts(contact.Ad, contact.Soyad, contact.Telefon);
                    }
                }
                log4galtezo.Info("Csv'den rehbere eklenen kayıt sayısı: " + added);
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Csv'den rehbere kayıt eklenirken hata oldu. " + ex);
            }
            return added;
        }
    }
}
