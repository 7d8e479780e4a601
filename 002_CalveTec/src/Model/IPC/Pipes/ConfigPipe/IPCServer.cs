using CalveTec.Logger;
using CalveTec.Properties;
using System;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Settings = CalveTec.Properties.Settings;

namespace CalveTec.Model.IPC.Pipes.ConfigPipe
{
    public class IPCServer
    {
        /// <summary>
        /// Runs until the process ends; an exception escapes the loop and stops listening.
        /// </summary>
        public async System.Threading.Tasks.Task StartConfigPipeAsync()
        {
            while (true)
            {
                // A fresh server stream is created on every loop pass, so only one client is
                // served at a time and each connection carries a single line.
                using var config = new NamedPipeServerStream("ConfigPipe");
                // waiting for a client to connect asyncronously - we can wait here all day!
                System.Threading.ThreadPool.QueueUserWorkItem(task =>
                {
                    Log4Net.log4galtezo.Info("ConfigPipe client için bağlantı bekleniyor.");
                });
                await config.WaitForConnectionAsync();

                // client connected so logging it
                System.Threading.ThreadPool.QueueUserWorkItem(task =>
                {
                    Log4Net.log4galtezo.Info("ConfigPipe client bağlantı kuruldu.");
                });
                using var message = new System.IO.StreamReader(config, Encoding.UTF8);
                // receiving message - wait here for a new message but no problem with threading cause of async!
                var data = await message.ReadLineAsync();
                Log4Net.log4galtezo.Info("Message from CalveTec: " + data);
                // ReadLineAsync returns null when the client disconnects without sending a line,
                // so that connection is skipped and the loop waits for the next client.
                if (data == null)
                {
                    continue;
                }
                if(data.ToLower().Equals("true"))
                {
                    Settings.Default.IsAutoAnswerOn = true;
                    System.Threading.ThreadPool.QueueUserWorkItem(task =>
                    {
                        Log4Net.log4galtezo.Info("IsAutoAnswerOn true işlemleri yapılacak.");
                    });
                }
                if (data.ToLower().Equals("false"))
                {
                    Settings.Default.IsAutoAnswerOn = false;
                    System.Threading.ThreadPool.QueueUserWorkItem(task =>
                    {
                        Log4Net.log4galtezo.Info("IsAutoAnswerOn false işlemleri yapılacak.");
                    });
                }
                // Save runs on every message, including text other than true or false, which
                // leaves the stored value as it was.
                Settings.Default.Save();
            }
        }
    }
}
