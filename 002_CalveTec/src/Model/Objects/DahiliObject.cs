/*
 * Declares plain data classes with no behavior that describe a socket message: SoketRoot carries a
 * Type string and a Data payload, and Data holds the Dahili and Kuyruk lists. All members are
 * auto-properties, so each value is null or zero until assigned.
 */
using System.Collections.Generic;

namespace CalveTec.Model.Objects
{
    public class SoketRoot
    {
        public string Type { get; set; }
        public Data Data { get; set; }
    }
    public class Dahili
    {
        public string Ad { get; set; }
        public string Soyad { get; set; }
        public string Dahilino { get; set; }
        public int Sess { get; set; }
        public List<string> Departman { get; set; }
        public int Giden { get; set; }
        public int Giden_sure { get; set; }
        public int Giden_cevaplanan { get; set; }
        public int Giden_cevapsiz { get; set; }
        public string Durum { get; set; }
        /// <summary>
        /// Each membership entry is a string-to-string map, so its keys are not fixed by this type.
        /// </summary>
        public List<Dictionary<string, string>> Membership { get; set; }
        public string Molaad { get; set; }
        public string Mola_bas { get; set; }
        public int Gelen { get; set; }
    }
    public class Kuyruk
    {
        public string Ad { get; set; }
        public int Agents { get; set; }
        public int Gorusmede { get; set; }
        public int Molada { get; set; }
        public int Musait { get; set; }
        public int Cevrimdisi { get; set; }
        public int Bekleyen { get; set; }
        public int Giden { get; set; }
        public int GidenSure { get; set; }
        /// <summary>
        /// Gelen, ToplamKonusma, MaxBekleme, Cevaplanan, Cevapsiz and Terkedilmis are strings while
        /// the other counters are ints, so numeric use of them needs parsing.
        /// </summary>
        public string Gelen { get; set; }
        public string ToplamKonusma { get; set; }
        public string MaxBekleme { get; set; }
        public string Cevaplanan { get; set; }
        public string Cevapsiz { get; set; }
        public string Terkedilmis { get; set; }
        public int Ort_bek { get; set; }
        public int Servicelevel { get; set; }
        /// <summary>
        /// Maps string keys to int values; neither keys nor counts are checked here.
        /// </summary>
        public Dictionary<string, int> Callers { get; set; }
    }
    public class Data
    {
        public List<Dahili> Dahililer { get; set; }
        public List<Kuyruk> Kuyruklar { get; set; }
    }
}
