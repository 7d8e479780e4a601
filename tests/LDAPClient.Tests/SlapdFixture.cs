/*
 * Sets up a throwaway OpenLDAP server for the LDAP tests. It writes a slapd.conf with two mdb
 * databases in a fresh temp folder and loads the same LDIF file into each suffix with slapadd. It
 * then picks a free loopback port and starts slapd there. The constructor returns only once a TCP
 * connection to that port succeeds, and Dispose kills the server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LDAPClient.Tests
{
    /// <summary>
    /// Runs Debian's OpenLDAP slapd on 127.0.0.1 with two databases loaded from directory.ldif:
    /// dc=corp holds the tenant "ank" (password "secret") to bind as, dc=people the entries.
    /// </summary>
    public sealed class SlapdFixture : IDisposable
    {
        public int Port { get; }
        /// <summary>
        /// A GUID in the folder name keeps separate runs from sharing database files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "slapd-" + Guid.NewGuid().ToString("N"));
        private readonly Process _slapd;

        public SlapdFixture()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "corp"));
            Directory.CreateDirectory(Path.Combine(_dir, "people"));
            var conf = Path.Combine(_dir, "slapd.conf");
            File.WriteAllText(conf, string.Join("\n",
                "include /etc/ldap/schema/core.schema",
                "include /etc/ldap/schema/cosine.schema",
                "modulepath /usr/lib/ldap",
                "moduleload back_mdb",
                $"pidfile {_dir}/slapd.pid",
                "database mdb", "suffix \"dc=corp\"", $"directory {_dir}/corp",
                "database mdb", "suffix \"dc=people\"", $"directory {_dir}/people", ""));
            var ldif = Path.Combine(AppContext.BaseDirectory, "directory.ldif");
            foreach (var suffix in new[] { "dc=corp", "dc=people" })
                Run("/usr/sbin/slapadd", $"-c -f {conf} -b {suffix} -l {ldif}").WaitForExit();

            // Binding port 0 lets the OS pick a free port, and the listener is stopped at once so
            // slapd can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _slapd = Run("/usr/sbin/slapd", $"-d 0 -f {conf} -h ldap://127.0.0.1:{Port}/");
            // Tries up to 100 times at 100 ms intervals, about ten seconds, before giving up.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("slapd did not start");
        }

        private static Process Run(string file, string arguments) =>
            Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardError = true, RedirectStandardOutput = true });

        public void Dispose()
        {
            _slapd.Kill();
            _slapd.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }
}
