/*
 * Holds one call record as a flat set of string properties with no logic. Dates, hours, duration
 * and flags such as IsCompleted are all kept as text, so any parsing must happen wherever the
 * values are read.
 */
namespace Galtezo.Model.History
{
    public class CallHistory
    {
        public string Caller { get; set; }
        public string Called { get; set; }
        public string Date { get; set; }
        public string Hour { get; set; }
        public string CallState { get; set; }
        public string ReasonOfState { get; set; }
        public string Direction { get; set; }
        public string Duration { get; set; }
        public string IsCheckedHistory { get; set; }
        public string RemoteCaller { get; set; }
        public string Line { get; set; }
        public string IsCompleted { get; set; }
        public string UniqueId { get; set; }
        public string endDate { get; set; }
        public string endHour { get; set; }
        public string CallStateForXAML { get; set; }
    }
}
