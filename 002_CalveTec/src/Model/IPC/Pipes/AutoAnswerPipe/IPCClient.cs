/*
 * Sends one text message to a local process listening on the named pipe AutoAnswerPipe, logging
 * the attempt and any failure.
 */
using System;
using System.IO.Pipes;
using CalveTec.Logger;
using System.Text;

namespace CalveTec.Model.IPC.Pipes.AutoAnswerPipe
{
    public class IPCClient
    {
        #region AutoUnswer işlemleri
        public void startAltavelPipe(string mesaj)
        {
            try
            {
                using (var pipeClient = new NamedPipeClientStream("AutoAnswerPipe"))
                {
                    if (!pipeClient.IsConnected)
                    {
                        // Waits at most 30 milliseconds for a server; if none is listening, the
                        // TimeoutException is caught below and the message is dropped.
                        pipeClient.Connect(30);
                    }
                    using (var sw = new System.IO.StreamWriter(pipeClient, Encoding.UTF8))
                    {
                        Log4Net.log4galtezo.Info("client servere " + mesaj + " mesajını gönderecek.");
                        sw.AutoFlush = true;
                        // WriteLine ends the message with a newline, so a line-based reader on the
                        // server gets it as a single line.
                        sw.WriteLine(mesaj);
                        sw.Flush();
                        sw.Close();
                    }
                    pipeClient.Close();
                    pipeClient.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("client hata." + ex.Message);
            }
        }
        #endregion
    }
}
