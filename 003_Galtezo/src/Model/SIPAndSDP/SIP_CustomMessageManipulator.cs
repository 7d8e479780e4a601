/*
 * Acts as the single SIP message hook for the VoIP library. Incoming messages are stored and, when
 * they contain a Remote-Party line, scanned line by line for the Call-ID and for a caller label
 * built from the SIP user part and the quoted display name, and the pair is published through
 * SIPCallInfoChanged. Outgoing messages have a fixed user-agent token replaced by the application
 * name and version, while PrepareAdditionalHeaders picks extra Accept and Allow headers by whether
 * the outgoing text mentions dialog or presence. The public fields are shared state that each call
 * overwrites, and getSipMessage reads back the latest stored incoming message.
 */
using Galtezo.Model.SoftphoneEngine;
using Ozeki.VoIP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtezo.Model.SIPAndSDP
{
    /// <summary>
    /// Callers obtain the one shared object through Instance; the private constructor stops any
    /// other instance from being created.
    /// </summary>
    public class SIP_CustomMessageManipulator : ISIPMessageManipulator
    {
        /// <summary>
        /// lock object for singleton
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// create an instance
        /// </summary>
        private static SIP_CustomMessageManipulator instance = null;
        /// <summary>
        /// prepared extension header for accepting dialog
        /// </summary>
        public PreparedExtensionHeader preparedExtensionHeader;
        /// <summary>
        /// lastcallgroupcaller
        /// </summary>
        public string lastcallgroupcaller { get; set; }
        /// <summary>
        /// prepared extension header for accepting presence
        /// </summary>
        public PreparedExtensionHeader preparedExtensionHeaderPresence;
        /// <summary>
        ///  prepared additional extension header for accepting presence
        /// </summary>
        public PreparedExtensionHeader preparedExtensionHeaderPresenceAdditional;
        /// <summary>
        /// create an instance of prepared extension header
        /// </summary>
        public IEnumerable<PreparedExtensionHeader> preparedExtensionList;
        /// <summary>
        /// incoming message info instace
        /// </summary>
        public MessageModifierInfo incomingMessageInfoReal;
        /// <summary>
        /// callidremote
        /// </summary>
        public string callidremote { get; set; }
        /// <summary>
        /// OnCallInfoChanged event
        /// </summary>
        public event EventHandler<SIPCallInfoChangedEventArgs> SIPCallInfoChanged;
        /// <summary>
        /// call the SIPUpdated method for updating call info
        /// </summary>
        /// <param name="e"></param>
        protected virtual void SIPOnCallInfoChanged( SIPCallInfoChangedEventArgs e )
        {
            // Raises the event with this object as sender; with no subscribers, the
            // null-conditional call does nothing.
            SIPCallInfoChanged?.Invoke( this, e );
        }
        /// <summary>
        /// update call info
        /// </summary>
        /// <param name="newCallParty"></param>
        /// <param name="Callidremote"></param>
        public void SIPUpdateCallInfo(string newCallParty,string Callidremote)
        {
            // The first argument is the caller label and the second is the remote Call-ID,
            // matching the order ModifyIncomingMessage passes them in.
            SIPOnCallInfoChanged( new SIPCallInfoChangedEventArgs( newCallParty , Callidremote ) );
        }
        /// <summary>
        /// private constructor
        /// </summary>
        private SIP_CustomMessageManipulator()
        {
            // The strings start empty rather than null, so subscribers or readers that look before
            // any message arrives get an empty string.
            incomingMessageInfoReal = null;
            preparedExtensionList = null;
            preparedExtensionHeader = null;
            preparedExtensionHeaderPresence = null;
            preparedExtensionHeaderPresenceAdditional = null;
            lastcallgroupcaller = string.Empty;
            callidremote = string.Empty;
        }
        /// <summary>
        /// get current instance of SIP_CustomMessageManipulator object
        /// </summary>
        public static SIP_CustomMessageManipulator Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // callers share one object; every later read still takes the lock.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new SIP_CustomMessageManipulator();
                    }
                    return instance;

                }
            }
        }
        /// <summary>
        /// Modify incoming message info 
        /// </summary>
        /// <param name="incomingMessageInfo"></param>
        /// <returns></returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public string ModifyIncomingMessage(MessageModifierInfo incomingMessageInfo)
        {
            try
            {
                incomingMessageInfoReal = null;
                // The message is stored before parsing starts, so getSipMessage reflects it even
                // when the parsing below throws.
                incomingMessageInfoReal = incomingMessageInfo;
                // Only messages containing Remote-Party anywhere are parsed; all others are just
                // stored and returned.
                if (incomingMessageInfo.Message != null && incomingMessageInfo.Message.Contains( "Remote-Party" ))
                {
                    // Cleared for each parsed message, so a message without a Call-ID line does
                    // not report the previous message's value.
                    callidremote = string.Empty;
                    // CRLF is listed before the single characters, so a CRLF pair counts as one
                    // break and produces no empty line between headers.
                    string[] arrlinesrip = incomingMessageInfo.Message.ToString().Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    foreach (string line in arrlinesrip)
                    {
                        if (line.Contains( "Call-ID" ))
                        {
                            // Contains matches anywhere in the line, and a later match overwrites
                            // an earlier one; Call-ID: abc123@host gives abc123@host.
                            callidremote = line.Replace( "Call-ID:", "" ).Trim().ToString();
                        }
                        if (line.Contains("Remote-Party"))
                        {
                            string savedreason = string.Empty;
                            // The text before the first '<' is where the quoted display name sits;
                            // for Remote-Party-ID: "Sales" <sip:1001@host>;party=calling, st[0] is
                            // Remote-Party-ID: "Sales" followed by a space.
                            string[] st = line.ToString().Split(new[] { '<' });
                            if(!string.IsNullOrEmpty(st[0]) )
                            {
                                // Collects the text between each pair of double quotes, taking the
                                // shortest non-empty match; "Sales" yields one entry, Sales, and
                                // several quoted strings yield several entries that are later
                                // joined with no separator.
                                List<string> lst = System.Text.RegularExpressions.Regex.Matches(st[0].ToString(), "\\\"(.+?)\\\"").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
                                if(line != null && line.Contains("sip"))
                                {
                                    // Takes the text after the first "sip:"; when the line
                                    // contains "sip" but not "sip:", indexing [1] throws and the
                                    // message is passed on unchanged.
                                    var step1 = line.Split(new[] { "sip:" }, StringSplitOptions.None)[1]; 
                                    // Keeps the text up to the first '>', so
                                    // 1001@host>;party=calling becomes 1001@host.
                                    var output = step1.Split(new[] { '>' })[0].Trim();
                                    if (output != null && output.Length > 0)
                                    {
                                        // The part before '@' is the SIP user, 1001 here; without
                                        // an '@', the whole address is kept, because Split then
                                        // returns one element.
                                        var items = output.ToString().Split(new[] { '@' });
                                        if (items != null && items.Length>0)
                                        {
                                            savedreason = items[0].ToString();
                                        }
                                    }
                                }

                                // Logs the quoted names joined together, and the Call-ID, at debug
                                // level before the label is built.
                                Logger.Log4Net.log4galtezo.Debug("Incall Remote Party ID " + string.Join("", lst.ToArray()).ToString());
                                Logger.Log4Net.log4galtezo.Debug("Incall Call ID " + callidremote);
                                // The label is built only when a quoted name exists; a
                                // Remote-Party line without quotes clears it even if a user part
                                // was found.
                                if (lst != null && lst.Count > 0)
                                {
                                    // The label is the user part, a dash, then the joined names:
                                    // 1001 and Sales give 1001-Sales.
                                    lastcallgroupcaller = savedreason + "-" + string.Join("", lst.ToArray()).ToString();
                                }
                                else
                                {
                                    lastcallgroupcaller = string.Empty;
                                }
                                // Fires once for each Remote-Party line, using the Call-ID seen so
                                // far; a Call-ID line that comes later is not in this event, which
                                // then carries an empty Call-ID or one read from earlier lines.
                                SIPUpdateCallInfo(lastcallgroupcaller,callidremote);
                            } 
                           
                        }
                    }
                   

                }
                // Returns the body unchanged; this hook only reads incoming messages.
                return incomingMessageInfo.Message;
            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Gelen Sip mesajını düzenlerken nullreference hatası ile karşılaşıldı " + nullexp.ToString());
                // The null-conditional access returns null rather than throwing again when the
                // argument itself was null.
                return incomingMessageInfo?.Message;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Gelen Sip mesajını düzenlerken hata ile karşılaşıldı " + exp.ToString());
                return incomingMessageInfo?.Message;
            }
        }
        /// <summary>
        /// Modify Outgoing Message info
        /// </summary>
        /// <param name="outgoingMessageInfo"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public string ModifyOutgoingMessage(MessageModifierInfo outgoingMessageInfo)
        {
            try
            {
                // The test looks for a shorter substring than the full token replaced below, so a
                // message with the substring but not the whole token goes out unchanged.
                if (!string.IsNullOrEmpty(outgoingMessageInfo.Message) && outgoingMessageInfo.Message.Contains("Linksys"))
                {
                    if (!string.IsNullOrEmpty(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))
                    {
                        return outgoingMessageInfo.Message.Replace("Linksys/SPA941-10.4.13", $"Galtezo-v{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()}");
                    }
                    else
                    {
                        return outgoingMessageInfo.Message.Replace("Linksys/SPA941-10.4.13", $"Galtezo");
                    }
                   
                }
           
                else
                {
                    // Messages without "Linksys" go out unchanged.
                    return outgoingMessageInfo.Message;
                }
            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SIP mesajı user agent için edilirken nullreference hatası ile karşılaşıldı " + nullexp.ToString());
                return outgoingMessageInfo?.Message;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SIP mesajı user agent için edilirken hata ile karşılaşıldı " + exp.ToString());
                return outgoingMessageInfo?.Message;
            }

        }
          /// <summary>
          /// Prepare additional headers message info 
          /// </summary>
          /// <param name="outgoingMessageInfo"></param>
          /// <returns></returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public IEnumerable<PreparedExtensionHeader> PrepareAdditionalHeaders(MessageModifierInfo outgoingMessageInfo)
        {
            try
            {
                // The dialog branch is tested first, so a message mentioning both dialog and
                // presence gets only the dialog header; matching is case-sensitive and covers the
                // whole message text.
                if (outgoingMessageInfo != null && !string.IsNullOrEmpty(outgoingMessageInfo.Message) && outgoingMessageInfo.Message.Contains("dialog"))
                {

                    preparedExtensionHeader = null;
                    // Advertises acceptance of dialog-info XML bodies.
                    preparedExtensionHeader = new PreparedExtensionHeader("Accept", "application/dialog-info+xml");
                    preparedExtensionList = null;
                    preparedExtensionList = Enumerable.Empty<PreparedExtensionHeader>();

                    if (preparedExtensionList != null && preparedExtensionHeader != null)
                    {
                        // Concat is lazy and returns a new sequence, so the result must be
                        // reassigned; the field and the return value then hold one Accept header.
                        preparedExtensionList = preparedExtensionList.Concat(new PreparedExtensionHeader[] { preparedExtensionHeader });
                    }
                    if (preparedExtensionList != null)
                    {
                        return preparedExtensionList;
                    }
                    else
                    {
                        return Enumerable.Empty<PreparedExtensionHeader>();
                    }
                }
                else if (outgoingMessageInfo != null && !string.IsNullOrEmpty(outgoingMessageInfo.Message) && outgoingMessageInfo.Message.Contains("presence"))
                {
                    preparedExtensionHeaderPresence = null;
                    // One Accept header lists all three media types as a comma-separated value.
                    preparedExtensionHeaderPresence = new PreparedExtensionHeader("Accept", "multipart/related, application/rlmi+xml, application/pidf+xml");

                    preparedExtensionHeaderPresenceAdditional = null;
                    // Allow lists the SIP methods this client announces in the same request.
                    preparedExtensionHeaderPresenceAdditional = new PreparedExtensionHeader("Allow", "INVITE, ACK, CANCEL, OPTIONS, BYE, REFER, NOTIFY, MESSAGE, SUBSCRIBE, INFO");

                    preparedExtensionList = null;
                    preparedExtensionList = Enumerable.Empty<PreparedExtensionHeader>();

                    if (preparedExtensionList != null && preparedExtensionHeaderPresence != null)
                    {
                        preparedExtensionList = preparedExtensionList.Concat(new PreparedExtensionHeader[] { preparedExtensionHeaderPresence });
                    }
                    if (preparedExtensionList != null && preparedExtensionHeaderPresenceAdditional != null)
                    {
                        // The returned sequence holds Accept first, then Allow.
                        preparedExtensionList = preparedExtensionList.Concat(new PreparedExtensionHeader[] { preparedExtensionHeaderPresenceAdditional });
                    }
                    if (preparedExtensionList != null)
                    {
                        return preparedExtensionList;
                    }
                    else
                    {
                        return Enumerable.Empty<PreparedExtensionHeader>();
                    }
                }
                else
                {
                    // Any other message gets no extra headers, and the field is reset so that
                    // headers from an earlier call are not kept.
                    preparedExtensionList = null;
                    preparedExtensionList = Enumerable.Empty<PreparedExtensionHeader>();
                    if (preparedExtensionList != null)
                    {
                        return preparedExtensionList;
                    }
                    else
                    {
                        return Enumerable.Empty<PreparedExtensionHeader>();
                    }

                }


            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("BLF için SIP mesajı modifiye edilirken hata ile karşılaşıldı " + nullexp.ToString());
                // On any error, the message goes out with no added headers instead of the
                // exception propagating.
                return Enumerable.Empty<PreparedExtensionHeader>();
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("BLF için SIP mesajı modifiye edilirken hata ile karşılaşıldı " + exp.ToString());
                return Enumerable.Empty<PreparedExtensionHeader>();
            }
        }
        /// <summary>
        /// Get sip message with sip object
        /// </summary>
        /// <returns></returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public string getSipMessage()
        {
            try
            {
                // Returns the last stored incoming message, or an empty string if none has arrived
                // or if it was null or empty.
                if (incomingMessageInfoReal != null && incomingMessageInfoReal.Message != null && !string.IsNullOrEmpty(incomingMessageInfoReal.Message))
                {
                    return incomingMessageInfoReal.Message;
                }
                else
                {
                    return string.Empty;
                }


            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SIP mesajı alınırken nullreference hatası ile karşılaşıldı " + nullexp.ToString());
                return string.Empty;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SIP mesajı alınırken hata ile karşılaşıldı " + exp.ToString());
                return string.Empty;
            }
        }
    }
}
