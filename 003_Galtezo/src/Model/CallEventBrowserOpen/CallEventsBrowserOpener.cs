/*
 * Opens a web page for a call. It gathers the call's id, parties and time, pairs them with
 * query-parameter names held by the integration view model and with extra pairs from the
 * ExtraParameters2OpenBrowser setting, URL-encodes the pairs, appends them to BrowserURL and hands
 * the result to Process.Start. Parameter names are read fresh from the view model on every call. A
 * pair is dropped when its name is not plain letters and digits or its value is empty. Failures
 * inside the method are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Galtezo.Model.SoftphoneEngine;
using Galtezo.Properties;
using Galtezo.ViewModel;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using Ozeki.VoIP;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.CallEventBrowserOpen
{
    public class CallEventsBrowserOpener
    {
        /// <summary>
        /// Builds a new ViewModelLocator on every read, so each of the six name lookups below goes
        /// through its own locator instance rather than a cached reference.
        /// </summary>
        public IntegrationViewModel integrationViewModel
        {
            get
            {
                return new ViewModelLocator().IntegrationViewModel;
            }
        }
        /// <summary>
        /// Lets the catch blocks below also catch corrupted-state exceptions such as access
        /// violations on .NET Framework. The method is async but awaits nothing, so it runs to
        /// completion on the caller's thread and returns an already finished task.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        public async Task OpenCallEventsInBrowser(string BrowserURL,string callid,string callerid,string callerdisplay,string dialednumber,string direction, string scenarioobj)
        {
            // A null or empty BrowserURL makes the call a silent no-op, with nothing logged.
            if (!string.IsNullOrEmpty(BrowserURL))
            {
                try
                {
                    string callidwithoutspecialchar = string.Empty;
                    string called = string.Empty;
                    string caller = string.Empty;
                    string callerdispaly = string.Empty;
                    // Any direction other than "gelencagri", including null, takes the else
                    // branch. In the "gelencagri" branch, called comes from callerid and
                    // callerdispaly from the saved user name. In the else branch, called is the
                    // register name of the SIP account on SoftphoneHandler.phoneLine and
                    // callerdispaly is dialednumber. caller is callerdisplay in both branches.
                    if (direction == "gelencagri")
                    {
                        callidwithoutspecialchar = callid;
                        // A null callid throws here; the exception lands in the outer catch, is
                        // logged, and no page opens.
                        if (callid.Contains("@"))
                        {
                            // Keeps only the text before the first '@', so "a1b2@host" becomes
                            // "a1b2".
                            callidwithoutspecialchar = callid.Split('@')[0].Trim();
                        }
                        //------------------
                        called = callerid;
                        //------------------
                        caller = callerdisplay;
                        //----------
                        callerdispaly = Settings.Default.UserName.ToString();
                    }
                    else//gidencagri
                    {
                        //-----------------
                        callidwithoutspecialchar = callid;
                        // If SoftphoneHandler.phoneLine does not implement ISIPClient, the cast
                        // just below throws InvalidCastException, which the outer catch logs.
                        if (callid.Contains("@"))
                        {
                            callidwithoutspecialchar = callid.Split('@')[0].Trim();
                        }
                        //------------------
                        called = ((ISIPClient)SoftphoneHandler.phoneLine).SIPAccount.RegisterName.ToString();
                        //------------------
                        caller = callerdisplay;
                        //------------
                        callerdispaly = dialednumber;
                    }
                    // "HH" is a 24-hour clock, so 14:05:09 gives "14:05:09" and 02:05:09 gives
                    // "02:05:09".
                    string hour = DateTime.Now.ToString("HH:mm:ss");
                    // Produces the pattern "yyyy-MM-dd - HH:mm:ss" from two separate reads of the
                    // clock.
                    string datetime = DateTime.Now.ToString("yyyy-MM-dd") + " - " + hour;

                    string scenariodata = scenarioobj;
                    //-------------------------------
                    string caller2openbrowser = string.Empty;
                    string callername2openbrowser = string.Empty;
                    string called2openbrowser = string.Empty;
                    string callid2openbrowser = string.Empty;
                    string calldate2openbrowser = string.Empty;
                    string scenario2openbrowser = string.Empty;
                    //-------------------------------
                    if (!string.IsNullOrEmpty(integrationViewModel.Callid2openbrowser) && Regex.IsMatch(integrationViewModel.Callid2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        callid2openbrowser = integrationViewModel.Callid2openbrowser.Trim();
                    }else
                    {
                        callid2openbrowser= string.Empty;
                    }
                    //--
                    if(!string.IsNullOrEmpty(integrationViewModel.Caller2openbrowser) && Regex.IsMatch(integrationViewModel.Caller2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        caller2openbrowser = integrationViewModel.Caller2openbrowser.Trim();
                    }else
                    {
                        caller2openbrowser= string.Empty;
                    }
                    //--
                    if (!string.IsNullOrEmpty(integrationViewModel.CallerName2openbrowser) && Regex.IsMatch(integrationViewModel.CallerName2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        callername2openbrowser = integrationViewModel.CallerName2openbrowser.Trim();
                    }else
                    {
                        callername2openbrowser= string.Empty;
                    }
                    //--
                    if (!string.IsNullOrEmpty(integrationViewModel.Called2openbrowser) && Regex.IsMatch(integrationViewModel.Called2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        called2openbrowser = integrationViewModel.Called2openbrowser.Trim();
                    }else
                    {
                        called2openbrowser= string.Empty;
                    }
                    //--
                    if (!string.IsNullOrEmpty(integrationViewModel.Calldate2openbrowser) && Regex.IsMatch(integrationViewModel.Calldate2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        calldate2openbrowser = integrationViewModel.Calldate2openbrowser.Trim();
                    }else
                    {
                        calldate2openbrowser = string.Empty;
                    }
                    //--
                    if (!string.IsNullOrEmpty(integrationViewModel.Scenario2openbrowser) && Regex.IsMatch(integrationViewModel.Scenario2openbrowser, "^[a-zA-Z0-9]*$"))
                    {
                        scenario2openbrowser = integrationViewModel.Scenario2openbrowser.Trim();
                    }else
                    {
                        scenario2openbrowser = string.Empty;
                    }
                    //---------------------------------
                    var dict = new List<KeyValuePair<string, string>>();
                    //--
                    if (!string.IsNullOrEmpty(caller2openbrowser) && !string.IsNullOrEmpty(called))
                    {
                        dict.Add(new KeyValuePair<string, string>(caller2openbrowser.Trim(), called.Trim()));
                    }
                    if (!string.IsNullOrEmpty(callername2openbrowser) && !string.IsNullOrEmpty(caller))
                    {
                        dict.Add(new KeyValuePair<string, string>(callername2openbrowser.Trim(), caller.Trim()));
                    }
                    if (!string.IsNullOrEmpty(called2openbrowser) && !string.IsNullOrEmpty(callerdispaly))
                    {
                        dict.Add(new KeyValuePair<string, string>(called2openbrowser.Trim(), callerdispaly.Trim()));
                    }
                    if (!string.IsNullOrEmpty(callid2openbrowser) && !string.IsNullOrEmpty(callidwithoutspecialchar))
                    {
                        dict.Add(new KeyValuePair<string, string>(callid2openbrowser.Trim(), callidwithoutspecialchar.Trim()));
                    }
                    // datetime is never empty, so only the configured name decides this pair.
                    if (!string.IsNullOrEmpty(calldate2openbrowser) && !string.IsNullOrEmpty(datetime))
                    {
                        dict.Add(new KeyValuePair<string, string>(calldate2openbrowser.Trim(), datetime.Trim()));
                    }
                    if (!string.IsNullOrEmpty(scenario2openbrowser) && !string.IsNullOrEmpty(scenariodata))
                    {
                        dict.Add(new KeyValuePair<string, string>(scenario2openbrowser.Trim(), scenariodata.Trim()));
                    }
                    //--
                    var extraParameters = (from i in Settings.Default.ExtraParameters2OpenBrowser.Split(',') select i.Trim() into i where i != string.Empty select i).ToList();
                    // ToList never returns null, so only the count matters; entries past the third
                    // are ignored.
                    if (extraParameters != null && extraParameters.Count>0)
                    {
                        if (!string.IsNullOrEmpty(extraParameters[0]))
                        {
                            // Splits on the first '@' only, so "k@v@x" gives name "k" and value
                            // "v@x". An entry with no '@' yields one element, so index 1 throws
                            // IndexOutOfRangeException; the outer catch logs it and no page opens.
                            var exparam1 = extraParameters[0].Split(new[] { '@' }, 2);
                            dict.Add(new KeyValuePair<string, string>(exparam1[0].Trim(), exparam1[1].Trim()));
                        }
                        if (extraParameters.Count>1 && !string.IsNullOrEmpty(extraParameters[1]))
                        {
                            var exparam2 = extraParameters[1].Split(new[] { '@' }, 2);
                            dict.Add(new KeyValuePair<string, string>(exparam2[0].Trim(), exparam2[1].Trim()));
                        }
                        if (extraParameters.Count>2 && !string.IsNullOrEmpty(extraParameters[2]))
                        {
                            var exparam3 = extraParameters[2].Split(new[] { '@' }, 2);
                            dict.Add(new KeyValuePair<string, string>(exparam3[0].Trim(), exparam3[1].Trim()));
                        }
                    }
                    string param = string.Empty;
                    if (dict != null && dict.Count > 0)
                    {
                        // Encodes as application/x-www-form-urlencoded, joining pairs with '&' and
                        // turning spaces into '+' and ':' into "%3A". A time of 14:05:09 is sent
                        // as "14%3A05%3A09".
                        using (FormUrlEncodedContent encodedcontent = new FormUrlEncodedContent(dict))
                        {
                            param = encodedcontent.ReadAsStringAsync().Result;
                        }
                        // A base URL that already ends with '?' gets the encoded pairs appended
                        // directly; otherwise a '?' is inserted first.
                        if (!BrowserURL.EndsWith("?"))
                        {
                            var wholeURL = BrowserURL + "?" + param;

                            try
                            {
                                // On .NET Framework, Process.Start with a URL string goes through
                                // the shell, so the default browser opens it. A failure here is
                                // logged and the method returns normally.
                                Process.Start(wholeURL);
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Kayıtlı çağrı olayını tarayıcıda açma ana işlemi yapılırken hata ile karşılaşıldı(not ends with question mark) " + ex.ToString());
                            }
                        }
                        else
                        {
                            var wholeURL = BrowserURL + param;
                            //open browser
                            try
                            {
                                Process.Start(wholeURL);
                            }
                            catch (Exception ex)
                            {
                                log4galtezo.Error("Kayıtlı çağrı olayını tarayıcıda açma ana işlemi yapılırken hata ile karşılaşıldı(ends with question mark) " + ex.ToString());
                            }
                        }
                    }
                    else
                    {
                        // With no pairs at all, the base URL is opened unchanged.
                        var wholeURL = BrowserURL;
                        //open browser directly
                        try
                        {
                            Process.Start(wholeURL);
                        }
                        catch (Exception ex)
                        {
                            log4galtezo.Error("Kayıtlı çağrı olayını tarayıcıda açma ana işlemi yapılırken hata ile karşılaşıldı " + ex.ToString());
                        }
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    log4galtezo.Error("Kayıtlı çağrı olayını tarayıcıda açmaya çalışırken hata ile karşılaşıldı " + ioe.ToString());
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Kayıtlı çağrı olayını tarayıcıda açmaya çalışırken hata ile karşılaşıldı " + ex.ToString());
                }
            }
        }
    }
}
