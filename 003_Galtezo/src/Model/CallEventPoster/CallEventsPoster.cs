/*
 * Sends telephony events to a configured HTTP endpoint: incoming and outgoing calls, transfers,
 * and break or do-not-disturb events. Each send method returns at once when the URL is null or
 * empty. Otherwise it takes each field name from the integration view model when that name is
 * non-empty and made only of ASCII letters and digits, or uses a built-in default. It reads up to
 * three extra name@value pairs from Settings.Default.ExtraParameters2Send, then sends either a
 * form-encoded POST or a GET with a hand-built query, as IsSelectedPostOrGetMethod decides. Any
 * exception is logged through log4net and swallowed, and the server's reply is never read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using Galtezo.Logger;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.ViewModel;
using Ozeki.VoIP;

namespace Galtezo.Model.CallEventPoster
{
    /// <summary>
    /// Holds no fields. Every send method reads the view model and ExtraParameters2Send again and
    /// builds a new HttpClient for each request, so a change to a field name, the extra pairs or
    /// the POST/GET choice takes effect on the next event sent, with nothing cached between calls.
    /// </summary>
    public class CallEventsPoster
    {
        /// <summary>
        /// Each read constructs a new ViewModelLocator and returns its IntegrationViewModel. The
        /// send methods read this property many times per event: twice for each field-name check
        /// and once for each of the two POST/GET tests. Every one of those reads goes through the
        /// locator again.
        /// </summary>
        public IntegrationViewModel integrationViewModel => new ViewModelLocator().IntegrationViewModel;


        /// <summary>
        /// Sends one call event. A request is sent only when direction is exactly "gelencagri" or
        /// "gidencagri"; any other value, null included, returns without sending or logging. The
        /// first treats callerid as the caller and the local SIP account's register name as the
        /// called number. The second swaps the roles, using the register name as the caller and
        /// dialednumber as the called number. The two branches are separate copies of the same
        /// steps.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task SendcalleventaspostAsync(string URL, string callid, string callerid, string dialednumber, string direction, string scenarioobj, string targetCallIDobj, string linename, string duration)
        {
            // A null or empty URL means the integration is off: the method returns a completed
            // task without computing, logging or sending anything.
            if (!string.IsNullOrEmpty(URL))
            {
                // All the work up to the request sits inside this try. A missing SIP line, a null
                // argument that is ToString()-ed, two fields given the same name, an extra entry
                // without '@' or a URI that cannot be parsed all end in a log entry, never in a
                // faulted task.
                try
                {
                    if (direction == "gelencagri")
                    {
                        // Incoming call: the remote number is the caller. If callerid is null, the
                        // ToString() calls below throw, and the event is logged instead of sent.
                        var callerNUmber = callerid;
                        // The local account's register name is the called number. A null phoneLine
                        // or SIPAccount throws here and is caught below.
                        var calledNumber = SoftphoneHandler.phoneLine.SIPAccount.RegisterName.ToString();
                        var callTime = DateTime.Now.ToString("HH:mm:ss");
                        // Builds text of the form yyyy-MM-dd - HH:mm:ss from the local clock, with
                        // a space, a hyphen and a space between the date and the time. The same
                        // text is sent as the call date in both POST and GET.
                        var issueDateTime = DateTime.Now.ToString("yyyy-MM-dd") + " - " + callTime;
                        var scenario = scenarioobj;
                        // Turns a null duration into an empty string. Either way the duration
                        // field is left out below, because it is added only when it has a value.
                        if (string.IsNullOrEmpty(duration))
                        { duration = string.Empty; }
                        // The field names start empty and are always overwritten below. The
                        // extra-pair names and values stay empty unless ExtraParameters2Send
                        // supplies them.
                        string callidCustomParameter = string.Empty;
                        string callerCustomParameter = string.Empty;
                        string calledCustomParameter = string.Empty;
                        string directionCustomParameter = string.Empty;
                        string calldateCustomParameter = string.Empty;
                        string scenarioCustomParameter = string.Empty;
                        string durationCustomParameter = string.Empty;
                        string extraParameterKeyNameOne = string.Empty;
                        string extraParameterKeyValueOne = string.Empty;
                        string extraParameterKeyNameTwo = string.Empty;
                        string extraParameterKeyValueTwo = string.Empty;
                        string extraParameterKeyNameThree = string.Empty;
                        string extraParameterKeyValueThree = string.Empty;

                        // A configured name is used only if it is non-empty and made wholly of
                        // ASCII letters and digits. Anything else falls back to the built-in
                        // default without any message; for example, "call_id" fails on its
                        // underscore, and so does a name with a space. As a result the names need
                        // no escaping in the GET query, and they are never empty, so the name half
                        // of each later emptiness test always passes.
                        if (!string.IsNullOrEmpty(integrationViewModel.Callid2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Callid2send, "^[a-zA-Z0-9]*$")) { callidCustomParameter = integrationViewModel.Callid2send; } else { callidCustomParameter = "aramaid"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Caller2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Caller2send, "^[a-zA-Z0-9]*$")) { callerCustomParameter = integrationViewModel.Caller2send; } else { callerCustomParameter = "arayan"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Called2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Called2send, "^[a-zA-Z0-9]*$")) { calledCustomParameter = integrationViewModel.Called2send; } else { calledCustomParameter = "aranan"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Direction2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Direction2send, "^[a-zA-Z0-9]*$")) { directionCustomParameter = integrationViewModel.Direction2send; } else { directionCustomParameter = "yon"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Calldate2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Calldate2send, "^[a-zA-Z0-9]*$")) { calldateCustomParameter = integrationViewModel.Calldate2send; } else { calldateCustomParameter = "aramatarihi"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Scenario2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Scenario2send, "^[a-zA-Z0-9]*$")) { scenarioCustomParameter = integrationViewModel.Scenario2send; } else { scenarioCustomParameter = "senaryo"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Duration2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Duration2send, "^[a-zA-Z0-9]*$")) { durationCustomParameter = integrationViewModel.Duration2send; } else { durationCustomParameter = "sure"; }
                        // Splits the setting at commas, trims each entry and drops blanks, so "
                        // a@1 , ,b@2" yields ["a@1", "b@2"]. Only the first three entries are
                        // read, and later ones are ignored. Trimming touches only the ends of an
                        // entry, so "a @ 1" gives the name "a " and the value " 1".
                        var extraParametersColectionNoSpaceNotEmpty = Settings.Default.ExtraParameters2Send.Split(',').Select(i => i.Trim()).Where(i => i != string.Empty).ToList();
                        // The count tests keep each index read inside the list. ToList never
                        // returns null, and the filter leaves no empty entry.
                        if (extraParametersColectionNoSpaceNotEmpty != null && extraParametersColectionNoSpaceNotEmpty.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[0]))
                            {
                                // Each entry must contain '@'. Without it, index 1 throws, the
                                // catch below logs the error and no request is sent for this
                                // event. The name ends at the first '@', so "a@b@c" gives the
                                // name "a" and the value "b@c".
                                string[] extraParaOne = extraParametersColectionNoSpaceNotEmpty[0].Split(new[] { '@' }, 2);
                                extraParameterKeyNameOne = extraParaOne[0];
                                extraParameterKeyValueOne = extraParaOne[1];
                            }
                            // The second and third entries follow the same '@' rule as the first,
                            // each read only when the list is long enough.
                            if (extraParametersColectionNoSpaceNotEmpty.Count > 1 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[1]))
                            {
                                string[] extraParaTwo = extraParametersColectionNoSpaceNotEmpty[1].Split(new[] { '@' }, 2);
                                extraParameterKeyNameTwo = extraParaTwo[0];
                                extraParameterKeyValueTwo = extraParaTwo[1];
                            }
                            if (extraParametersColectionNoSpaceNotEmpty.Count > 2 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[2]))
                            {
                                string[] extraParaThree = extraParametersColectionNoSpaceNotEmpty[2].Split(new[] { '@' }, 2);
                                extraParameterKeyNameThree = extraParaThree[0];
                                extraParameterKeyValueThree = extraParaThree[1];
                            }
                        }

                        // True selects a form-encoded POST to URL; false selects a GET with the
                        // fields in the query. The flag is read again for the GET test below.
                        if (integrationViewModel.IsSelectedPostOrGetMethod)
                        {
                            // The five fixed fields always go in. A collection initializer calls
                            // Add, so if two configured names match, for instance Caller2send and
                            // Called2send both set to "no", Add throws ArgumentException here and
                            // the event is logged instead of sent.
                            var dictionary = new Dictionary<string, string>
                            {
                                { callidCustomParameter , callid.ToString()},
                                { callerCustomParameter, callerNUmber.ToString() },
                                { calledCustomParameter, calledNumber.ToString() },
                                { directionCustomParameter, direction.ToString() },
                                { calldateCustomParameter, issueDateTime.ToString() }
                            };

                            // Scenario and duration are added only when their values are
                            // non-empty. Because the names are never empty, the value alone
                            // decides.
                            if (!string.IsNullOrEmpty(scenarioCustomParameter) && !string.IsNullOrEmpty(scenario))
                            { dictionary.Add(scenarioCustomParameter, scenario); }

                            if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                            { dictionary.Add(durationCustomParameter, duration); }

                            // An extra pair is added only when both halves are non-empty, so "a@"
                            // or "@1" is skipped. Extra names skip the letters-and-digits check,
                            // and a name already used by a fixed field makes Add throw, which ends
                            // in the catch below.
                            if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                            { dictionary.Add(extraParameterKeyNameOne, extraParameterKeyValueOne); }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                            { dictionary.Add(extraParameterKeyNameTwo, extraParameterKeyValueTwo); }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                            { dictionary.Add(extraParameterKeyNameThree, extraParameterKeyValueThree); }

                            // FormUrlEncodedContent encodes every name and value as
                            // application/x-www-form-urlencoded: a caller "+123" goes out as
                            // "%2B123", and the spaces in the date become '+'.
                            FormUrlEncodedContent str = new FormUrlEncodedContent(dictionary);

                            // A new client is created and disposed for each post. The response is
                            // not read, and PostAsync does not throw on a non-success status, so
                            // an HTTP error reply is neither logged nor retried; only failures
                            // that throw reach the catch. With ConfigureAwait(false) the
                            // continuation may run off the UI thread, and nothing after the await
                            // touches the UI.
                            using (HttpClient client = new HttpClient())
                                await client.PostAsync(URL, str).ConfigureAwait(false);
                        }

                        // Runs when the flag is false, in place of the POST branch above.
                        if (!integrationViewModel.IsSelectedPostOrGetMethod)
                        {
                            using (HttpClient client = new HttpClient())
                            {
                                // Values are concatenated into the query as they are, except the
                                // caller number, which is escaped. The scenario is appended only
                                // when it has a value.
                                var dynamicUrl = URL + "?" + callidCustomParameter + "=" + callid.ToString() + "&" + callerCustomParameter + "=" + Uri.EscapeDataString(callerNUmber.ToString()) + "&" + calledCustomParameter + "=" + calledNumber.ToString() + "&" + directionCustomParameter + "=" + direction.ToString() + "&" + calldateCustomParameter + "=" + issueDateTime.ToString();
                                // The optional fields are appended in the same order as in the
                                // POST body: scenario, then duration, then up to three extra
                                // pairs. With the default names, a call ID "42" and a caller
                                // "+123", the query begins "?aramaid=42&arayan=%2B123&aranan=".
                                if (!string.IsNullOrEmpty(scenarioCustomParameter) && !string.IsNullOrEmpty(scenario))
                                { dynamicUrl = dynamicUrl + "&" + scenarioCustomParameter + "=" + scenario; }

                                if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                                { dynamicUrl = dynamicUrl + "&" + durationCustomParameter + "=" + duration; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameOne + "=" + extraParameterKeyValueOne; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameTwo + "=" + extraParameterKeyValueTwo; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameThree + "=" + extraParameterKeyValueThree; }

                                // new Uri throws UriFormatException when the combined text is not
                                // an absolute URI, for example when the configured URL has no
                                // scheme. The general catch logs it and nothing is sent.
                                Uri uri = new Uri(dynamicUrl);
                                // As with POST, the reply's status is ignored, and the client is
                                // disposed once the GET completes.
                                await client.GetAsync(uri).ConfigureAwait(false);
                            }
                        }
                    }

                    // Outgoing call: the same steps as the incoming branch with the caller and
                    // called roles swapped. This is a separate if and not an else-if, but a
                    // direction cannot equal both literals, so at most one branch runs.
                    if (direction == "gidencagri")
                    {
                        // The local account's register name is the caller here, and dialednumber
                        // is the called number. A null dialednumber throws at its ToString() below
                        // and is logged.
                        var callerNUmber = SoftphoneHandler.phoneLine.SIPAccount.RegisterName.ToString();
                        var calledNumber = dialednumber;
                        var callTime = DateTime.Now.ToString("HH:mm:ss");
                        // The same yyyy-MM-dd - HH:mm:ss text as for incoming calls, read from the
                        // clock when this branch runs.
                        var issueDateTime = DateTime.Now.ToString("yyyy-MM-dd") + " - " + callTime;
                        var scenario = scenarioobj;
                        // A null duration becomes empty, and the field is then left out of both
                        // POST and GET.
                        if (string.IsNullOrEmpty(duration))
                        { duration = string.Empty; }
                        string callidCustomParameter = string.Empty;
                        string callerCustomParameter = string.Empty;
                        string calledCustomParameter = string.Empty;
                        string directionCustomParameter = string.Empty;
                        string calldateCustomParameter = string.Empty;
                        string scenarioCustomParameter = string.Empty;
                        string durationCustomParameter = string.Empty;
                        string extraParameterKeyNameOne = string.Empty;
                        string extraParameterKeyValueOne = string.Empty;
                        string extraParameterKeyNameTwo = string.Empty;
                        string extraParameterKeyValueTwo = string.Empty;
                        string extraParameterKeyNameThree = string.Empty;
                        string extraParameterKeyValueThree = string.Empty;

                        // The same name rule and defaults as the incoming branch. Each of the four
                        // send paths holds its own copy of these checks, so editing one copy
                        // leaves the others unchanged.
                        if (!string.IsNullOrEmpty(integrationViewModel.Callid2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Callid2send, "^[a-zA-Z0-9]*$")) { callidCustomParameter = integrationViewModel.Callid2send; } else { callidCustomParameter = "aramaid"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Caller2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Caller2send, "^[a-zA-Z0-9]*$")) { callerCustomParameter = integrationViewModel.Caller2send; } else { callerCustomParameter = "arayan"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Called2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Called2send, "^[a-zA-Z0-9]*$")) { calledCustomParameter = integrationViewModel.Called2send; } else { calledCustomParameter = "aranan"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Direction2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Direction2send, "^[a-zA-Z0-9]*$")) { directionCustomParameter = integrationViewModel.Direction2send; } else { directionCustomParameter = "yon"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Calldate2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Calldate2send, "^[a-zA-Z0-9]*$")) { calldateCustomParameter = integrationViewModel.Calldate2send; } else { calldateCustomParameter = "aramatarihi"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Scenario2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Scenario2send, "^[a-zA-Z0-9]*$")) { scenarioCustomParameter = integrationViewModel.Scenario2send; } else { scenarioCustomParameter = "senaryo"; }
                        if (!string.IsNullOrEmpty(integrationViewModel.Duration2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Duration2send, "^[a-zA-Z0-9]*$")) { durationCustomParameter = integrationViewModel.Duration2send; } else { durationCustomParameter = "sure"; }
                        // The same extra-pair parsing as the incoming branch: the first three
                        // non-blank entries, each split at its first '@'.
                        var extraParametersColectionNoSpaceNotEmpty = Settings.Default.ExtraParameters2Send.Split(',').Select(i => i.Trim()).Where(i => i != string.Empty).ToList();
                        if (extraParametersColectionNoSpaceNotEmpty != null && extraParametersColectionNoSpaceNotEmpty.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[0]))
                            {
                                string[] extraParaOne = extraParametersColectionNoSpaceNotEmpty[0].Split(new[] { '@' }, 2);
                                extraParameterKeyNameOne = extraParaOne[0];
                                extraParameterKeyValueOne = extraParaOne[1];
                            }
                            if (extraParametersColectionNoSpaceNotEmpty.Count > 1 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[1]))
                            {
                                string[] extraParaTwo = extraParametersColectionNoSpaceNotEmpty[1].Split(new[] { '@' }, 2);
                                extraParameterKeyNameTwo = extraParaTwo[0];
                                extraParameterKeyValueTwo = extraParaTwo[1];
                            }
                            if (extraParametersColectionNoSpaceNotEmpty.Count > 2 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[2]))
                            {
                                string[] extraParaThree = extraParametersColectionNoSpaceNotEmpty[2].Split(new[] { '@' }, 2);
                                extraParameterKeyNameThree = extraParaThree[0];
                                extraParameterKeyValueThree = extraParaThree[1];
                            }
                        }

                        // A POST body of the same shape as the incoming one; only the caller and
                        // called values differ, and matching configured names throw in the same
                        // way.
                        if (integrationViewModel.IsSelectedPostOrGetMethod)
                        {
                            var dictionary = new Dictionary<string, string>
                            {
                                { callidCustomParameter , callid.ToString()},
                                { callerCustomParameter, callerNUmber.ToString() },
                                { calledCustomParameter, calledNumber.ToString() },
                                { directionCustomParameter, direction.ToString() },
                                { calldateCustomParameter, issueDateTime.ToString() }
                            };

                            if (!string.IsNullOrEmpty(scenarioCustomParameter) && !string.IsNullOrEmpty(scenario))
                            { dictionary.Add(scenarioCustomParameter, scenario); }

                            if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                            { dictionary.Add(durationCustomParameter, duration); }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                            { dictionary.Add(extraParameterKeyNameOne, extraParameterKeyValueOne); }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                            { dictionary.Add(extraParameterKeyNameTwo, extraParameterKeyValueTwo); }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                            { dictionary.Add(extraParameterKeyNameThree, extraParameterKeyValueThree); }

                            FormUrlEncodedContent str = new FormUrlEncodedContent(dictionary);

                            // One client per post and the reply ignored, as in the incoming
                            // branch.
                            using (HttpClient client = new HttpClient())
                                await client.PostAsync(URL, str).ConfigureAwait(false);
                        }

                        // The GET variant, used when the POST flag is false.
                        if (!integrationViewModel.IsSelectedPostOrGetMethod)
                        {
                            using (HttpClient client = new HttpClient())
                            {
                                // Unlike the incoming branch, no value is escaped here, the caller
                                // number included: the register name, dialednumber, direction and
                                // date are each joined into the query exactly as they stand.
                                var dynamicUrl = URL + "?" + callidCustomParameter + "=" + callid.ToString() + "&" + callerCustomParameter + "=" + callerNUmber.ToString() + "&" + calledCustomParameter + "=" + calledNumber.ToString() + "&" + directionCustomParameter + "=" + direction.ToString() + "&" + calldateCustomParameter + "=" + issueDateTime.ToString();
                                // The optional fields follow in the incoming order: scenario,
                                // duration, then the extra pairs.
                                if (!string.IsNullOrEmpty(scenarioCustomParameter) && !string.IsNullOrEmpty(scenario))
                                { dynamicUrl = dynamicUrl + "&" + scenarioCustomParameter + "=" + scenario; }

                                if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                                { dynamicUrl = dynamicUrl + "&" + durationCustomParameter + "=" + duration; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameOne + "=" + extraParameterKeyValueOne; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameTwo + "=" + extraParameterKeyValueTwo; }

                                if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                                { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameThree + "=" + extraParameterKeyValueThree; }

                                // Parsing and sending as in the incoming GET; a URL that does not
                                // form an absolute URI throws and is logged.
                                Uri uri = new Uri(dynamicUrl);
                                await client.GetAsync(uri).ConfigureAwait(false);
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    // Both catches log the same fixed message followed by the exception's full
                    // text and then end the method normally, so an await on this task completes
                    // without error whether or not anything reached the server.
                    Log4Net.log4galtezo.Error("Çağrı olaylarının verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
                catch (Exception ex)
                {
                    // Every other exception ends here with the same message, among them
                    // ArgumentException from duplicate field names, IndexOutOfRangeException from
                    // an extra entry, NullReferenceException from a null argument or SIP line, and
                    // UriFormatException from the GET URL.
                    Log4Net.log4galtezo.Error("Çağrı olaylarının verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }


        /// <summary>
        /// Sends one transfer event. It always carries seven fixed fields: call ID, caller, called,
        /// target call ID, transfer date, scenario and transferer. The scenario value is always the
        /// literal "katilimlitransfer". There is no direction test, so any non-empty URL leads to a
        /// request unless an exception intervenes.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task SendTransfereventsaspostAsync(string URL, string callIDobj, string targetCallIDobj, string callerobj, string calledobj, string transfererobj, string scenarioobj)
        {
            // The same guard as the call-event method: nothing is computed, sent or logged when
            // URL is null or empty.
            if (!string.IsNullOrEmpty(URL))
            {
                try
                {
                    // Every value comes straight from the arguments; unlike call events, neither
                    // party is read from the SIP account. A null call ID, caller, called or
                    // transferer throws at its ToString() below and is logged.
                    var callID = callIDobj;
                    var caller = callerobj;
                    var called = calledobj;
                    var transferer = transfererobj;
                    var targetCallID = targetCallIDobj;
                    var callTime = DateTime.Now.ToString("HH:mm:ss");
                    // Transfer time as yyyy-MM-dd - HH:mm:ss text from the local clock.
                    var issueDateTime = DateTime.Now.ToString("yyyy-MM-dd") + " - " + callTime;
                    var scenario = "katilimlitransfer";
                    // A null target call ID becomes an empty string, so the target field is still
                    // sent, with an empty value, in both POST and GET.
                    if (string.IsNullOrEmpty(targetCallID))
                    { targetCallID = string.Empty; }

                    string callerCustomParameter = string.Empty;
                    string calledCustomParameter = string.Empty;
                    string callIDCustomParameter = string.Empty;
                    string targetCallIDCustomParameter = string.Empty;
                    string transfereddateCustomParameter = string.Empty;
                    string scenarioCustomParameter = string.Empty;
                    string transferCustomParameter = string.Empty;
                    string extraParameterKeyNameOne = string.Empty;
                    string extraParameterKeyValueOne = string.Empty;
                    string extraParameterKeyNameTwo = string.Empty;
                    string extraParameterKeyValueTwo = string.Empty;
                    string extraParameterKeyNameThree = string.Empty;
                    string extraParameterKeyValueThree = string.Empty;


                    // Names follow the same letters-and-digits rule as call events. Call ID,
                    // caller, called and scenario share their settings and defaults with call
                    // events, while the target call ID, transfer date and transferer have settings
                    // and defaults of their own.
                    if (!string.IsNullOrEmpty(integrationViewModel.Callid2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Callid2send, "^[a-zA-Z0-9]*$")) { callIDCustomParameter = integrationViewModel.Callid2send; } else { callIDCustomParameter = "aramaid"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Caller2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Caller2send, "^[a-zA-Z0-9]*$")) { callerCustomParameter = integrationViewModel.Caller2send; } else { callerCustomParameter = "arayan"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Called2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Called2send, "^[a-zA-Z0-9]*$")) { calledCustomParameter = integrationViewModel.Called2send; } else { calledCustomParameter = "aranan"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.TargetCallid2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.TargetCallid2send, "^[a-zA-Z0-9]*$")) { targetCallIDCustomParameter = integrationViewModel.TargetCallid2send; } else { targetCallIDCustomParameter = "hedefaramaid"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Transferdate2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Transferdate2send, "^[a-zA-Z0-9]*$")) { transfereddateCustomParameter = integrationViewModel.Transferdate2send; } else { transfereddateCustomParameter = "transfertarihi"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Scenario2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Scenario2send, "^[a-zA-Z0-9]*$")) { scenarioCustomParameter = integrationViewModel.Scenario2send; } else { scenarioCustomParameter = "senaryo"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Transferer2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Transferer2send, "^[a-zA-Z0-9]*$")) { transferCustomParameter = integrationViewModel.Transferer2send; } else { transferCustomParameter = "transfereden"; }
                    // Extra pairs are parsed exactly as for call events: the first three non-blank
                    // entries, each split at its first '@'.
                    var extraParametersColectionNoSpaceNotEmpty = Settings.Default.ExtraParameters2Send.Split(',').Select(i => i.Trim()).Where(i => i != string.Empty).ToList();
                    if (extraParametersColectionNoSpaceNotEmpty != null && extraParametersColectionNoSpaceNotEmpty.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[0]))
                        {
                            string[] extraParaOne = extraParametersColectionNoSpaceNotEmpty[0].Split(new[] { '@' }, 2);
                            extraParameterKeyNameOne = extraParaOne[0];
                            extraParameterKeyValueOne = extraParaOne[1];
                        }
                        if (extraParametersColectionNoSpaceNotEmpty.Count > 1 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[1]))
                        {
                            string[] extraParaTwo = extraParametersColectionNoSpaceNotEmpty[1].Split(new[] { '@' }, 2);
                            extraParameterKeyNameTwo = extraParaTwo[0];
                            extraParameterKeyValueTwo = extraParaTwo[1];
                        }
                        if (extraParametersColectionNoSpaceNotEmpty.Count > 2 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[2]))
                        {
                            string[] extraParaThree = extraParametersColectionNoSpaceNotEmpty[2].Split(new[] { '@' }, 2);
                            extraParameterKeyNameThree = extraParaThree[0];
                            extraParameterKeyValueThree = extraParaThree[1];
                        }
                    }

                    if (integrationViewModel.IsSelectedPostOrGetMethod)
                    {
                        // All seven fields are always in the body. A configured name shared by two
                        // of them, for example TargetCallid2send equal to Callid2send, makes the
                        // initializer throw ArgumentException, so nothing is sent and the error is
                        // logged.
                        var dictionary = new Dictionary<string, string>
                        {
                            { callIDCustomParameter, callID.ToString()},
                            { callerCustomParameter, caller.ToString() },
                            { calledCustomParameter, called.ToString() },
                            { targetCallIDCustomParameter, targetCallID.ToString() },
                            { transfereddateCustomParameter, issueDateTime.ToString() },
                            { scenarioCustomParameter, scenario.ToString() },
                            { transferCustomParameter, transferer.ToString() }
                        };
                        // Extras follow the fixed fields, each added only when both its name and
                        // value are non-empty. An extra whose name matches a fixed field throws in
                        // the same way.
                        if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                        { dictionary.Add(extraParameterKeyNameOne, extraParameterKeyValueOne); }

                        if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                        { dictionary.Add(extraParameterKeyNameTwo, extraParameterKeyValueTwo); }

                        if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                        { dictionary.Add(extraParameterKeyNameThree, extraParameterKeyValueThree); }

                        // Encodes names and values as a form body, as in the call-event POST.
                        FormUrlEncodedContent str = new FormUrlEncodedContent(dictionary);

                        // One client per post; the reply is ignored, and the continuation need not
                        // return to the UI thread.
                        using (HttpClient client = new HttpClient())
                            await client.PostAsync(URL, str).ConfigureAwait(false);
                    }

                    // The GET variant, taken when the POST flag is false.
                    if (!integrationViewModel.IsSelectedPostOrGetMethod)
                    {
                        using (HttpClient client = new HttpClient())
                        {
                            // The GET query carries the same seven fields in the same order,
                            // unescaped but for the caller, followed by any extra pairs.
                            var dynamicUrl = URL + "?" + callIDCustomParameter + "=" + callID.ToString() + "&" + callerCustomParameter + "=" + Uri.EscapeDataString(caller.ToString()) + "&" + calledCustomParameter + "=" + called.ToString() + "&" + targetCallIDCustomParameter + "=" + targetCallID.ToString() + "&" + transfereddateCustomParameter + "=" + issueDateTime.ToString() + "&" + scenarioCustomParameter + "=" + scenario.ToString() + "&" + transferCustomParameter + "=" + transferer.ToString();
                            // After the seven fixed fields, the extra pairs are appended raw in
                            // setting order, each only when both halves are non-empty.
                            if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameOne + "=" + extraParameterKeyValueOne; }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameTwo + "=" + extraParameterKeyValueTwo; }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameThree + "=" + extraParameterKeyValueThree; }

                            // Throws UriFormatException when URL does not form an absolute URI;
                            // the catch below logs it.
                            Uri uri = new Uri(dynamicUrl);
                            await client.GetAsync(uri).ConfigureAwait(false);
                        }
                    }
                }
                catch (WebException ex)
                {
                    // Both catches log the same transfer message with the exception's text and
                    // swallow it, so the caller's await completes normally.
                    Log4Net.log4galtezo.Error("Transfer tipindeki çağrı olayını verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
                catch (Exception ex)
                {
                    Log4Net.log4galtezo.Error("Transfer tipindeki çağrı olayını verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }


        /// <summary>
        /// Sends a break or do-not-disturb event for the agent named in taker. The fixed fields are
        /// the agent and the event time; duration and scenario are added when they have values.
        /// There is no direction or call data, and no field is read from the SIP account.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task SendBreakNDndeventsaspostAsync(string URL, string taker, string scenarioobj, string durationobj)
        {
            // The same empty-URL guard as the other send methods.
            if (!string.IsNullOrEmpty(URL))
            {
                try
                {
                    // A null taker throws at its ToString() in either branch and is logged.
                    // Duration is not normalised here as in the call method, but a null or empty
                    // duration is left out either way.
                    var takerAgent = taker;
                    var callTime = DateTime.Now.ToString("HH:mm:ss");
                    // Event time as yyyy-MM-dd - HH:mm:ss text from the local clock.
                    var issueDateTime = DateTime.Now.ToString("yyyy-MM-dd") + " - " + callTime;
                    var scenario = scenarioobj;
                    var duration = durationobj;

                    string takerAgentCustomParameter = string.Empty;
                    string dndtimeCustomParameter = string.Empty;
                    string scenarioCustomParameter = string.Empty;
                    string durationCustomParameter = string.Empty;
                    string extraParameterKeyNameOne = string.Empty;
                    string extraParameterKeyValueOne = string.Empty;
                    string extraParameterKeyNameTwo = string.Empty;
                    string extraParameterKeyValueTwo = string.Empty;
                    string extraParameterKeyNameThree = string.Empty;
                    string extraParameterKeyValueThree = string.Empty;

                    // The agent and date names have settings and defaults of their own. Scenario
                    // and duration reuse the call-event settings, so one Scenario2send value names
                    // the scenario field for every event type.
                    if (!string.IsNullOrEmpty(integrationViewModel.Dndagent2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Dndagent2send, "^[a-zA-Z0-9]*$")) { takerAgentCustomParameter = integrationViewModel.Dndagent2send; } else { takerAgentCustomParameter = "dnddahili"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Scenario2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Scenario2send, "^[a-zA-Z0-9]*$")) { scenarioCustomParameter = integrationViewModel.Scenario2send; } else { scenarioCustomParameter = "senaryo"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Dnddate2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Dnddate2send, "^[a-zA-Z0-9]*$")) { dndtimeCustomParameter = integrationViewModel.Dnddate2send; } else { dndtimeCustomParameter = "dndtarihi"; }
                    if (!string.IsNullOrEmpty(integrationViewModel.Duration2send) && System.Text.RegularExpressions.Regex.IsMatch(integrationViewModel.Duration2send, "^[a-zA-Z0-9]*$")) { durationCustomParameter = integrationViewModel.Duration2send; } else { durationCustomParameter = "sure"; }
                    // Extra pairs parsed as in the other methods, with the same '@' requirement
                    // and limit of three.
                    var extraParametersColectionNoSpaceNotEmpty = Settings.Default.ExtraParameters2Send.Split(',').Select(i => i.Trim()).Where(i => i != string.Empty).ToList();
                    if (extraParametersColectionNoSpaceNotEmpty != null && extraParametersColectionNoSpaceNotEmpty.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[0]))
                        {
                            string[] extraParaOne = extraParametersColectionNoSpaceNotEmpty[0].Split(new[] { '@' }, 2);
                            extraParameterKeyNameOne = extraParaOne[0];
                            extraParameterKeyValueOne = extraParaOne[1];
                        }
                        if (extraParametersColectionNoSpaceNotEmpty.Count > 1 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[1]))
                        {
                            string[] extraParaTwo = extraParametersColectionNoSpaceNotEmpty[1].Split(new[] { '@' }, 2);
                            extraParameterKeyNameTwo = extraParaTwo[0];
                            extraParameterKeyValueTwo = extraParaTwo[1];
                        }
                        if (extraParametersColectionNoSpaceNotEmpty.Count > 2 && !string.IsNullOrEmpty(extraParametersColectionNoSpaceNotEmpty[2]))
                        {
                            string[] extraParaThree = extraParametersColectionNoSpaceNotEmpty[2].Split(new[] { '@' }, 2);
                            extraParameterKeyNameThree = extraParaThree[0];
                            extraParameterKeyValueThree = extraParaThree[1];
                        }
                    }

                    if (integrationViewModel.IsSelectedPostOrGetMethod)
                    {
                        // Only the agent and the time are fixed. Duration is added before
                        // scenario, the reverse of the GET order, and each only when its value is
                        // non-empty. A configured agent name equal to the date name throws here
                        // and is logged.
                        var dictionary = new Dictionary<string, string>
                        {
                            { takerAgentCustomParameter, takerAgent.ToString()},
                            { dndtimeCustomParameter, issueDateTime.ToString() }
                        };
                        if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                        { dictionary.Add(durationCustomParameter, duration); }

                        if (!string.IsNullOrEmpty(scenarioCustomParameter) && !string.IsNullOrEmpty(scenario))
                        { dictionary.Add(scenarioCustomParameter, scenario); }

                        if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                        { dictionary.Add(extraParameterKeyNameOne, extraParameterKeyValueOne); }

                        if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                        { dictionary.Add(extraParameterKeyNameTwo, extraParameterKeyValueTwo); }

                        if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                        { dictionary.Add(extraParameterKeyNameThree, extraParameterKeyValueThree); }

                        // Form-encodes the body exactly as in the other POST paths.
                        FormUrlEncodedContent str = new FormUrlEncodedContent(dictionary);

                        // One client per post, reply ignored, as elsewhere.
                        using (HttpClient client = new HttpClient())
                            await client.PostAsync(URL, str).ConfigureAwait(false);
                    }

                    // The GET variant, taken when the POST flag is false.
                    if (!integrationViewModel.IsSelectedPostOrGetMethod)
                    {
                        using (HttpClient client = new HttpClient())
                        {
                            // In the GET, the scenario is written always, between the agent and
                            // the time. An empty scenario yields a field with no value, and a null
                            // one makes ToString() throw, so the event is logged and not sent. The
                            // POST body simply leaves out an empty or null scenario. Values go in
                            // unescaped.
                            var dynamicUrl = URL + "?" + takerAgentCustomParameter + "=" + takerAgent.ToString() + "&" + scenarioCustomParameter + "=" + scenario.ToString() + "&" + dndtimeCustomParameter + "=" + issueDateTime.ToString();
                            // Duration is appended only when non-empty, followed by up to three
                            // extra pairs in setting order.
                            if (!string.IsNullOrEmpty(durationCustomParameter) && !string.IsNullOrEmpty(duration))
                            { dynamicUrl = dynamicUrl + "&" + durationCustomParameter + "=" + duration; }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameOne) && !string.IsNullOrEmpty(extraParameterKeyValueOne))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameOne + "=" + extraParameterKeyValueOne; }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameTwo) && !string.IsNullOrEmpty(extraParameterKeyValueTwo))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameTwo + "=" + extraParameterKeyValueTwo; }

                            if (!string.IsNullOrEmpty(extraParameterKeyNameThree) && !string.IsNullOrEmpty(extraParameterKeyValueThree))
                            { dynamicUrl = dynamicUrl + "&" + extraParameterKeyNameThree + "=" + extraParameterKeyValueThree; }

                            // A URL that does not form an absolute URI throws here and is logged;
                            // the reply to the GET is not read.
                            Uri uri = new Uri(dynamicUrl);
                            await client.GetAsync(uri).ConfigureAwait(false);
                        }
                    }
                }
                catch (WebException ex)
                {
                    // Both catches log the same break/DND message plus the exception's text and
                    // return normally, so the task never faults.
                    Log4Net.log4galtezo.Error("DND veya mola tipindeki olayların verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
                catch (Exception ex)
                {
                    Log4Net.log4galtezo.Error("DND veya mola tipindeki olayların verilerini post ederken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }
    }
}
