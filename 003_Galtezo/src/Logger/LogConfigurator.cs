/*
 * Sets up log4net from the application configuration and lets the log level or log file path be
 * changed while the program runs. Both change methods read the log4net configuration section as
 * XML, overwrite one value attribute in that node tree, then call XmlConfigurator.Configure again.
 * Neither method lets an exception escape; failures are only logged.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Xml;
using log4net;
using log4net.Config;

namespace Galtezo.Logger;

public static class LogConfigurator
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof(log4net.Core.LoggerManager));
    public static void ConfigureLogging()
    {
        // Reads the log4net section of the application's configuration file and builds the loggers
        // and appenders from it.
        XmlConfigurator.Configure();
    }
    public static void ChangeLogLevel(string newLogLevel)
    {
        try
        {
            // The as cast yields null when the section is missing or is not an XmlNode.
            // SelectSingleNode on the next line then throws, and the catch below logs the error.
            var log4NetConfigSection = ConfigurationManager.GetSection("log4net") as XmlNode;

            // Log4net ayarlarını al
            var rootLoggerNode = log4NetConfigSection.SelectSingleNode("//root");

            if (rootLoggerNode != null)
            {
                // Seviye ayarlarına erişim
                var levelNode = rootLoggerNode.SelectSingleNode("//level");

                if (levelNode != null)
                {
                    // Seviyeyi değiştir
                    var levelValueAttribute = levelNode.Attributes["value"];
                    if (levelValueAttribute != null)
                    {
                        // Seviyeyi güncelle
                        levelValueAttribute.Value = newLogLevel;

                        // Log4net ayarlarını güncelle
                        XmlConfigurator.Configure();
                    }
                }
            }

            // Logged whether or not a matching node was found, so this message alone does not
            // confirm that the level changed.
            Log4Net.log4galtezo.Info("Log level changed to: " + newLogLevel);
        }
        catch(Exception ex)
        {
            Log4Net.log4galtezo.Error("Log level değişirken hata oldu." + ex.Message);
        }
    }
    public static void ChangeLogFilePath(string newLogFilePath)
    {
        try
        {
            var log4netSection = ConfigurationManager.GetSection("log4net") as XmlNode;

            // Log4net ayarlarını al
            var appenderNode = log4netSection.SelectSingleNode("//appender[@name='LogFileAppender']");

            if (appenderNode != null)
            {
                // FileAppender'a erişim
                var fileNode = appenderNode.SelectSingleNode(".//param[@name='File']");

                if (fileNode != null)
                {
                    // Log dosya yolunu değiştir
                    var logFilePathAttribute = fileNode.Attributes["value"];
                    if (logFilePathAttribute != null)
                    {
                        // Log dosya yolunu güncelle
                        logFilePathAttribute.Value = newLogFilePath;

                        // Log4net ayarlarını güncelle
                        XmlConfigurator.Configure();
                    }
                }
            }

            Log4Net.log4galtezo.Info("Log file path changed to: " + newLogFilePath);
        }
        catch (Exception ex)
        {
            // The console copy stays visible even when the file appender cannot write.
            System.Console.WriteLine("Log file location değişirken hata oldu." + ex.Message);
            Log4Net.log4galtezo.Error("Log file location değişirken hata oldu." + ex.Message);
        }
    }
}
