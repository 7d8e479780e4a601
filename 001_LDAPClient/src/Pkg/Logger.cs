/*
 * Writes a message to standard output with a local timestamp and a bracketed prefix.
 */
using System;

namespace LDAPClient.Pkg
{
    public class Logger
    {
        public static void Console(object message, object prefix = null)
        {
            System.Console.WriteLine($"[{DateTime.Now:dd-MM-yyyy HH:mm:ss}][{prefix}] {message}");
        }
    }
}
