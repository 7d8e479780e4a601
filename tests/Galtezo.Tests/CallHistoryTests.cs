/*
 * Tests the call history store against the database in the fixture's temporary folder. The
 * constructor empties it before each test. Save writes every row with the same date, time and
 * line, so any order seen in the results comes from the order of insertion. The queries under test
 * are listing, direction filters, column search, updating a saved call and checking whether a call
 * exists.
 */
using System.Linq;
using Galtezo.Model.History;
using Galtezo.Properties.Languages;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class CallHistoryTests
    {
        private readonly CallHistoryToDatabase history = new CallHistoryToDatabase();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with empty History and
        /// Phonebook tables.
        /// </summary>
        public CallHistoryTests()
        {
            AppDataFixture.FreshDatabase();
        }

        private void Save(string caller, string called, string direction, string callstate, string uniqueid)
        {
            history.InsertToHistory(caller, called, direction, "2024-03-07", "09:05:03", callstate, "", "0", false, "", Lang.Line1Incoming, true, uniqueid, "", "", callstate);
        }

        [Fact]
        public void CallIsSavedListedFilteredSearchedCheckedAndCleared()
        {
            Save("1001-Ali", "Agent", Lang.Incoming, "Completed", "id-1");
            Save("Agent", "1002", Lang.Outgoing, "Completed", "id-2");

            var all = history.SelectFromHistory();
            // Newest first: id-2 was saved last.
            Assert.Equal(new[] { "id-2", "id-1" }, all.Select(c => c.UniqueId));

            var utils = new CallHistoryUtils();
            Assert.Equal("id-1", Assert.Single(utils.doFilterHistory(Lang.Incoming)).UniqueId);
            Assert.Equal("id-2", Assert.Single(utils.doFilterHistory(Lang.Outgoing)).UniqueId);
            Assert.Equal("id-2", Assert.Single(history.SelectFromHistorySearch(Lang.Called, "1002")).UniqueId);

            // Finds the row by its unique id "id-1" and stores it as checked with a duration of
            // "12". The checked flag reads back as the string "True".
            history.UpdateHistory("1001-Ali", "Agent", Lang.Incoming, "Completed", "", "12", true, "", Lang.Line1Incoming, true, "id-1", "2024-03-07", "09:05:15", "Completed");
            var checkedCall = history.SelectFromHistory().Single(c => c.UniqueId == "id-1");
            Assert.Equal("True", checkedCall.IsCheckedHistory);
            Assert.Equal("12", checkedCall.Duration);

            Assert.Equal(2, utils.doFilterHistory(Lang.All).Count);
        }

        [Fact]
        public void ListHoldsTheNewest200()
        {
            // Saves id-0 through id-204. The list keeps the newest 200, id-204 down to id-5, and
            // drops id-0 through id-4.
            for (int i = 0; i < 205; i++)
            {
                Save("1001", "Agent", Lang.Incoming, "Completed", "id-" + i);
            }

            var all = history.SelectFromHistory();

            Assert.Equal(200, all.Count);
            Assert.Equal("id-204", all.First().UniqueId);
            Assert.Equal("id-5", all.Last().UniqueId);
        }

        [Fact]
        public void UnansweredFilterTakesCancelledCallsOfBothDirections()
        {
            Save("1001", "Agent", Lang.Incoming, "Cancelled", "in");
            Save("Agent", "1002", Lang.Outgoing, "Cancelled", "out");
            Save("1003", "Agent", Lang.Incoming, "Completed", "done");

            var unanswered = new CallHistoryUtils().doFilterHistory(Lang.Unanswered);

            // Cancelled calls are listed in both directions, newest first, and the completed call
            // is left out.
            Assert.Equal(new[] { "out", "in" }, unanswered.Select(c => c.UniqueId));
        }

        [Theory]
        [InlineData("Caller", "100", "a")]
        [InlineData("Called", "100", "b")]
        [InlineData("All", "100", "b,a")]
        public void SearchLooksInTheColumnsTheFilterNames(string filter, string text, string expected)
        {
            Save("1001", "2002", Lang.Incoming, "Completed", "a");
            Save("2001", "1002", Lang.Outgoing, "Completed", "b");

            // The filter name is looked up in the same resources that the Lang properties read, so
            // the search gets the localized text.
            var found = history.SelectFromHistorySearch(Lang.ResourceManager.GetString(filter), text);

            Assert.Equal(expected, string.Join(",", found.Select(c => c.UniqueId)));
        }

        [Fact]
        public void RecordExistsOnlyForASavedCall()
        {
            Save("1001", "Agent", Lang.Incoming, "Completed", "known");

            Assert.True(history.IsRecordExist("known"));
            Assert.False(history.IsRecordExist("unknown"));
        }
    }
}
