/*
 * Hooks into the VoIP library's SDP processing: each incoming SDP body is remembered in a public
 * field and passed on untouched, while each outgoing body has every occurrence of the library's
 * name replaced by the application name plus the executing assembly's version. getSdpMessage reads
 * back the body stored by the latest incoming call, so it yields an empty string until
 * ModifyIncomingMessage has seen a non-empty message. All three methods catch and log exceptions
 * and then fall back to the original message, or to an empty string, rather than throwing into the
 * library.
 */
using Ozeki.VoIP;
using System;
using System.Linq;

namespace Galtezo.Model.SIPAndSDP
{
    public class SDP_CustomMessageManipulator : ISDPMessageManipulator
    {
        /// <summary>
        /// Holds the last incoming MessageModifierInfo; each incoming call replaces it, and it is
        /// null until the first one arrives.
        /// </summary>
        public MessageModifierInfo incomingMessageInfoRealSdp;
        /// <summary>
        /// constructor method
        /// </summary>
        public SDP_CustomMessageManipulator()
        {
            incomingMessageInfoRealSdp = null;
        }
        /// <summary>
        /// Method for  incoming sdp Message
        /// </summary>
        /// <param name="incomingMessageInfo"></param>
        /// <returns></returns>
        public string ModifyIncomingMessage(MessageModifierInfo incomingMessageInfo)
        {
            try
            {
                incomingMessageInfoRealSdp = null;
                // Stored before the body is read, so even a null argument is recorded, and
                // getSdpMessage then returns an empty string.
                incomingMessageInfoRealSdp = incomingMessageInfo;
                // The incoming body is passed through unchanged.
                return incomingMessageInfo.Message;
            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Gelen Sdp mesajını düzenlerken nullreference hatası ile karşılaşıldı  " + nullexp.ToString());
                // The null-conditional access lets the fallback return null instead of throwing
                // again when the info object itself was null.
                return incomingMessageInfo?.Message;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Gelen Sdp mesajını düzenlerken hata ile karşılaşıldı " + exp.ToString());
                return incomingMessageInfo?.Message;
            }
        }
        /// <summary>
        /// Method for Outgoing sdp Message
        /// </summary>
        /// <param name="outgoingMessageInfo"></param>
        /// <returns></returns>
        public string ModifyOutgoingMessage(MessageModifierInfo outgoingMessageInfo)
        {
            try
            {
                // A null or empty body, or one without the library's name, skips the replacement
                // and is returned as is.
                if (!string.IsNullOrEmpty(outgoingMessageInfo.Message) && outgoingMessageInfo.Message.Contains("Ozeki"))
                {
                    if (!string.IsNullOrEmpty(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()))
                    {
                        return outgoingMessageInfo.Message.Replace("Ozeki", $"Galtezo-v{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()}");
                    }
                    else
                    {
                        return outgoingMessageInfo.Message.Replace("Ozeki", $"Galtezo");
                    }

                }
                else
                {
                    return outgoingMessageInfo.Message;
                }
            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Giden SDP Mesajı modifiye ederken nullreference hatası ile karşılaşıldı  " + nullexp.ToString());
                return outgoingMessageInfo?.Message;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("Giden SDP Mesajı modifiye ederken hata ile karşılaşıldı " + exp.ToString());
                return outgoingMessageInfo?.Message;
            }
        }
        /// <summary>
        /// Method for getting sdp message
        /// </summary>
        /// <returns></returns>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public string getSdpMessage()
        {
            try
            {
                // Returns the stored body only when it is non-empty; a null field, a null body or
                // an empty body all give string.Empty.
                if (incomingMessageInfoRealSdp != null && incomingMessageInfoRealSdp.Message != null && !string.IsNullOrEmpty(incomingMessageInfoRealSdp.Message))
                {
                    return incomingMessageInfoRealSdp.Message;
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (NullReferenceException nullexp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SDP mesajı alınırken nullreference hatası ile karşılaşıldı " + nullexp.ToString());
                return string.Empty;
            }
            catch (Exception exp)
            {
                Galtezo.Logger.Log4Net.log4galtezo.Error("SDP mesajı alınırken hata ile karşılaşıldı " + exp.ToString());
                return string.Empty;
            }
        }
    }
}
