/*
 * Static string fields shared across the whole process, with no locking or change notification;
 * each stays null until some code assigns it, and readers see the last value written.
 */
namespace CalveTec.Model.Santral
{
    /// <summary>
    /// Portalın soketten gönderdiği dahili yetkileri ve kuyruk sayaçları
    /// </summary>
    public static class CallCheck
    {
        public static string inqueue;
        public static string inboundChatBot;
        public static string chat;
        public static string outgoingcall;
        public static string outgoingcall1;
        public static string letinbound;

        public static string queueFromSocket;
        public static string chatFromSocket;
        public static string chatIncomingFromSocket;
        public static string inboundChatBotFromSocket;
    }
}
