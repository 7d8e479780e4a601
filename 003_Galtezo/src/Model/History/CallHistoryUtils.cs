/*
 * Maps the history view's filter text to a History query. Each of the three direction labels picks
 * its own query; any other text, including Lang.All or null, returns the full history.
 */
using System;
using System.Collections.Generic;
using Galtezo.Properties.Languages;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.History
{
    /// <summary>
    /// Applies the history view's direction filter (Lang.All, Lang.Incoming, Lang.Outgoing or
    /// Lang.Unanswered) through the matching History query.
    /// </summary>
    public class CallHistoryUtils
    {
        private readonly CallHistoryToDatabase callHistoryToDatabase = new CallHistoryToDatabase();

        public List<CallHistory> doFilterHistory(string filter)
        {
            try
            {
                // The filter is compared with the current culture's Lang strings, so it must come
                // from the same language resources.
                if (filter == Lang.Incoming)
                {
                    return callHistoryToDatabase.SelectFromHistoryGelen();
                }
                if (filter == Lang.Outgoing)
                {
                    return callHistoryToDatabase.SelectFromHistoryGiden();
                }
                if (filter == Lang.Unanswered)
                {
                    return callHistoryToDatabase.SelectFromHistoryCevapsız();
                }
                return callHistoryToDatabase.SelectFromHistory();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Çağrı geçmişi filtrelenirken hata oldu. " + ex);
                // A failing query returns null, not an empty list, so callers must check for null.
                return null;
            }
        }
    }
}
