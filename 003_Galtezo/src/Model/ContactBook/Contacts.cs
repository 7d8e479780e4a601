namespace Galtezo.Model.ContactBook
{
    /// <summary>
    /// One row of the Phonebook table: first name, surname and number.
    /// </summary>
    public class Contacts
    {
        public string Ad { get; set; }
        public string Soyad { get; set; }
        public string Telefon { get; set; }
    }
}
