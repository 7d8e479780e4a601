/*
 * Joins the WAV fragments in the configured recording folder whose names or paths contain a given
 * id into one WAV file for one of four lines. ReadFiles picks the line from src, builds the output
 * name from the first matching file name, collects the matching full paths into that line's list
 * and passes both to that line's Concatenate method. Each Concatenate method copies the audio data
 * of every fragment, in list order, into one WaveFileWriter that uses the first fragment's format.
 * It then deletes the fragments after a complete join. The four lists and lastfilename live on the
 * instance, so state from one ReadFiles call can carry into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio;
using NAudio.Wave;
using Galtezo.Logger;
using Galtezo.Properties;

namespace Galtezo.Model.Recording
{
    public class RecordFixer
    {

        /// <summary>
        /// Set only when some file name contains the id, so a call that finds no match reuses the
        /// name from an earlier call, or passes null on the first call.
        /// </summary>
        string lastfilename = null;

        
        public string appdatafolderpath { get; private set; }

        /// <summary>
        /// Both arrays are rebuilt from two separate directory listings on every ReadFiles call;
        /// the path array feeds the join and the name array only feeds the output name.
        /// </summary>
        public string[] wavFilesPath { get; private set; }
        public string[] wavFilesName { get; private set; }

        /// <summary>
        /// One list per line, filled by ReadFiles and emptied by the matching Concatenate method.
        /// The shown code never reassigns them, so they stay non-null.
        /// </summary>
        public List<string> recordfilesline1 { get; private set; } = new List<string>();
        public List<string> recordfilesline2 { get; private set; } = new List<string>();
        public List<string> recordfilesline3 { get; private set; } = new List<string>();
        public List<string> recordfilesline4 { get; private set; } = new List<string>();

        /// <summary>
        /// src must be exactly "line1" to "line4"; any other value only lists the folder and
        /// returns. The id is matched as a plain substring, not as a prefix.
        /// </summary>
        public void ReadFiles(string src,string id)
        {
            try
            {
                // Directory.GetFiles searches only the top level of this folder, and a missing
                // folder throws into the catch at the end of this method.
                string ekornek = Settings.Default.RecordLocation;
                wavFilesPath = Directory.GetFiles(ekornek, "*.wav").Select(Path.GetFullPath).ToArray();
                wavFilesName = Directory.GetFiles(ekornek, "*.wav").Select(Path.GetFileName).ToArray();

                // The four branches differ only in the list and Concatenate method they use and in
                // the one-second wait, which line1 does not have.
                if (src == "line1")
                {
                    // Only the first name that contains the id sets the output name; the break
                    // skips the rest.
                    foreach (var item in wavFilesName)
                    {
                        if (item.Contains(id))
                        {
                            // Drops the call id and the "_" after it from the first matching name
                            // and adds the prefix. For example, with a 30-character id a
                            // 40-character name keeps its last 9 characters.
                            lastfilename = ekornek + "\\GaltezoRecordings-" + item.Substring(id.Length + 1); 
                            break;
                        }
                    }
                    // Fragments enter the list in the order GetFiles returns them, and that order
                    // becomes the order of the audio in the joined file.
                    foreach (var item in wavFilesPath)
                    {
                        if (item.Contains(id))
                        {
                            if (recordfilesline1!=null)
                            {
                                Log4Net.log4galtezo.Info("Ses dosyası :" + item);
                                // If the first fragment cannot be opened, the Concatenate method
                                // creates no writer and does not clear this list, so the next call
                                // for the same id appends the same paths again.
                                recordfilesline1.Add(item);
                            }

                            else
                            {
                                return;
                            }
                        }
                    }
                    // The Concatenate method contains no await, so it runs to the end, including
                    // the deletes, before ReadFiles returns.
                    Concatenateline1(lastfilename, recordfilesline1);
                }
                if (src == "line2")
                {
                    foreach (var item in wavFilesName)
                    {
                        if (item.Contains(id))
                        {
                            lastfilename = ekornek + "\\GaltezoRecordings-" + item.Substring(id.Length + 1);
                            break;
                        }
                    }
                    foreach (var item in wavFilesPath)
                    {
                        if (item.Contains(id))
                        {
                            if (recordfilesline2 != null)
                            {
                                Log4Net.log4galtezo.Info("Ses dosyası :" + item);
                                recordfilesline2.Add(item);
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                    Concatenateline2(lastfilename, recordfilesline2);
                }
                if (src == "line3")
                {
                    foreach (var item in wavFilesName)
                    {

                        if (item.Contains(id))
                        {
                            lastfilename = ekornek + "\\GaltezoRecordings-" + item.Substring(id.Length + 1);
                            break;

                        }
                    }
                    foreach (var item in wavFilesPath)
                    {
                        if (item.Contains(id))
                        {
                            if (recordfilesline3 != null)
                            {
                                Log4Net.log4galtezo.Info("Ses dosyası :" + item);
                                recordfilesline3.Add(item);
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    // Same wait as for line2, then the join of line3's list.
                    System.Threading.Thread.Sleep(1000);
                    Concatenateline3(lastfilename, recordfilesline3);
                }
                if (src == "line4")
                {
                    foreach (var item in wavFilesName)
                    {
                        if (item.Contains(id))
                        {
                            lastfilename = ekornek + "\\GaltezoRecordings-" + item.Substring(id.Length + 1);
                            break;

                        }
                    }

                    foreach (var item in wavFilesPath)
                    {
                        if (item.Contains(id))
                        {
                            if (recordfilesline4 != null)
                            {
                                Log4Net.log4galtezo.Info("Ses dosyası :" + item);
                                recordfilesline4.Add(item);
                            }

                            else
                            {
                                return;
                            }
                        }
                    }
                    // Same wait again, then the join of line4's list.
                    System.Threading.Thread.Sleep(1000);
                    Concatenateline4(lastfilename, recordfilesline4);
                }
            }
            catch (Exception )
            {
                // Catches listing errors and an out-of-range Substring when a matching name is
                // shorter than the id plus one; the exception itself is not logged.
                Log4Net.log4galtezo.Error("Ses doyaları okunurken hata olustu.");
               
            }
                
        }

        /// <summary>
        /// The attribute lets this method's catch receive corrupted-process-state exceptions where
        /// the runtime honours it. The three other Concatenate methods carry it as well.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        async private void Concatenateline1(string outputFile, List<string> sourceFiles)
        {
            Log4Net.log4galtezo.Info("Concatenate başladı.");
            // Audio is copied in 1024-byte chunks. A 2500-byte data chunk, for example, is read as
            // 1024, 1024 and 452 bytes, and the next Read returns 0, which ends the loop.
            byte[] buffer = new byte[1024];
            WaveFileWriter waveFileWriter = null;
            bool joined = false;
            try
            {
                foreach (string s in sourceFiles)
                {
                    
                    // WaveFileReader exposes only the sample data, so no fragment header is
                    // copied; the writer builds its own header from the format it was given.
                    using (WaveFileReader reader = new WaveFileReader(s))
                    {
                        if (waveFileWriter == null)
                        {
                           // The first fragment that opens fixes the output format. Every later
                           // fragment must match it exactly, or the join stops.
                           waveFileWriter = new WaveFileWriter(outputFile, reader.WaveFormat);
                            Log4Net.log4galtezo.Info("output file:" + outputFile);
                        }
                        else
                        {
                            // A mismatch throws into the catch below. The writer already exists by
                            // then, so the finally block still closes the partial output but
                            // keeps the fragments.
                            if (!reader.WaveFormat.Equals(waveFileWriter.WaveFormat))
                            {
                                throw new InvalidOperationException(
                                    "Can't concatenate WAV Files that don't share the same format");
                            }
                        }

                        int read;
                        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            waveFileWriter.Write(buffer, 0, read);
                        }
                    }
                    

                }
                // Reached only after every fragment has been copied, so joined marks a complete
                // output.
                joined = true;
                Log4Net.log4galtezo.Info("Concatenateline1 sorunsuz tamamlandı.");
            }
            catch (Exception)
            {
                // The exception is dropped here; only Concatenateline2 logs its text.
                Log4Net.log4galtezo.Error("Concatenateline1 sırasında hata oldu.");
            }
            finally
            {
                // Fragments are deleted only when every one of them was joined. If the list is
                // empty or the first fragment cannot be opened, nothing is written and nothing is
                // deleted.
                if (waveFileWriter != null)
                {
                    // Disposing the writer finalizes the header lengths and releases the output
                    // file before any fragment is deleted.
                    waveFileWriter.Dispose();
                    if (joined)
                    foreach (var item in recordfilesline1)
                    {
                        Log4Net.log4galtezo.Info("silinen dosya:" + item);
                        // Deletes from the instance list rather than the sourceFiles parameter;
                        // the two are the same list when called from ReadFiles. Because the method
                        // is async void, an exception here does not reach the try in ReadFiles.
                        File.Delete(item);
                    }
                    // Runs even when the join failed, so the list forgets those paths while the
                    // fragment files stay on disk and can be listed again on a later call.
                    recordfilesline1.Clear();
                }
               
            }
        }

        /// <summary>
        /// Same join as Concatenateline1, working on recordfilesline2, whose paths ReadFiles
        /// collects after its one-second wait.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        async private void Concatenateline2(string outputFile, List<string> sourceFiles)
        {
            Log4Net.log4galtezo.Info("Concatenate başladı.");
            byte[] buffer = new byte[1024];
            WaveFileWriter waveFileWriter = null;
            bool joined = false;
            try
            {
                foreach (string s in sourceFiles)
                {
                    using (WaveFileReader reader = new WaveFileReader(s))
                    {
                        if (waveFileWriter == null)
                        {
                            // The first fragment's format becomes the format of the whole output
                            // file.
                            waveFileWriter = new WaveFileWriter(outputFile, reader.WaveFormat);
                            Log4Net.log4galtezo.Info("output file:" + outputFile);
                        }
                        else
                        {
                            if (!reader.WaveFormat.Equals(waveFileWriter.WaveFormat))
                            {
                                throw new InvalidOperationException(
                                    "Can't concatenate WAV Files that don't share the same format");
                            }
                        }

                        int read;
                        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            waveFileWriter.Write(buffer, 0, read);
                        }
                    }
                    
                   
                }
                joined = true;
                Log4Net.log4galtezo.Info("Concatenateline2 sorunsuz tamamlandı.");
            }
            catch (Exception ex)
            {
                // Unlike the other three lines, this one writes the full exception text into the
                // log.
                Log4Net.log4galtezo.Error("Concatenateline2 sırasında hata oldu." + ex.ToString() );
            }
            finally
            {
                if (waveFileWriter != null)
                {
                    waveFileWriter.Dispose();
                    // As for line1, fragments are deleted only after a complete join, and the list
                    // is cleared whenever a writer was created.
                    if (joined)
                    foreach (var item in recordfilesline2)
                    {
                        Log4Net.log4galtezo.Info("silinen dosya:" + item);
                        File.Delete(item);
                    }
                    recordfilesline2.Clear();

                }
                
            }
        }

        /// <summary>
        /// Same join as Concatenateline1, working on recordfilesline3.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        async private void Concatenateline3(string outputFile, List<string> sourceFiles)
        {
            Log4Net.log4galtezo.Info("Concatenate başladı.");
            byte[] buffer = new byte[1024];
            WaveFileWriter waveFileWriter = null;
            bool joined = false;
            try
            {
                foreach (string s in sourceFiles)
                {
                    using (WaveFileReader reader = new WaveFileReader(s))
                    {
                        if (waveFileWriter == null)
                        {
                            waveFileWriter = new WaveFileWriter(outputFile, reader.WaveFormat);
                            Log4Net.log4galtezo.Info("output file:" + outputFile);
                        }
                        else
                        {
                            // A fragment whose format differs from the first one throws, so the
                            // output ends at the previous fragment and no fragment is deleted.
                            if (!reader.WaveFormat.Equals(waveFileWriter.WaveFormat))
                            {
                                throw new InvalidOperationException(
                                    "Can't concatenate WAV Files that don't share the same format");
                            }
                        }

                        int read;
                        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            waveFileWriter.Write(buffer, 0, read);
                        }
                    }
                    
                }
                joined = true;
                Log4Net.log4galtezo.Info("Concatenateline3 sorunsuz tamamlandı.");
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Concatenateline3 sırasında hata oldu.");
            }
            finally
            {
                if (waveFileWriter != null)
                {
                    waveFileWriter.Dispose();
                    if (joined)
                    foreach (var item in recordfilesline3)
                    {
                        Log4Net.log4galtezo.Info("silinen dosya:" + item);
                        File.Delete(item);
                    }
                    // Clearing here is what keeps the next ReadFiles call for line3 from joining
                    // these paths again.
                    recordfilesline3.Clear();

                }
                
            }
        }

        /// <summary>
        /// Same join as Concatenateline1, working on recordfilesline4.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        async private void Concatenateline4(string outputFile, List<string> sourceFiles)
        {
            Log4Net.log4galtezo.Info("Concatenate başladı.");
            byte[] buffer = new byte[1024];
            WaveFileWriter waveFileWriter = null;
            bool joined = false;
            try
            {
                foreach (string s in sourceFiles)
                {
                    using (WaveFileReader reader = new WaveFileReader(s))
                    {
                        if (waveFileWriter == null)
                        {
                            waveFileWriter = new WaveFileWriter(outputFile, reader.WaveFormat);
                            Log4Net.log4galtezo.Info("output file:" + outputFile);
                        }
                        else
                        {
                            if (!reader.WaveFormat.Equals(waveFileWriter.WaveFormat))
                            {
                                throw new InvalidOperationException(
                                    "Can't concatenate WAV Files that don't share the same format");
                            }
                        }

                        int read;
                        // Read returns 0 at the end of the fragment's data, which moves the copy
                        // on to the next fragment.
                        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            waveFileWriter.Write(buffer, 0, read);
                        }
                    }
                    
                }
                joined = true;
                Log4Net.log4galtezo.Info("Concatenateline4 sorunsuz tamamlandı.");
            }
            catch (Exception)
            {
                Log4Net.log4galtezo.Error("Concatenateline4 sırasında hata oldu.");
            }
            finally
            {
                if (waveFileWriter != null)
                {
                    waveFileWriter.Dispose();
                    // Deletion depends on joined, and the Clear below depends only on the writer
                    // having been created.
                    if (joined)
                    foreach (var item in recordfilesline4)
                    {
                        Log4Net.log4galtezo.Info("silinen dosya:" + item);
                        File.Delete(item);
                    }
                    recordfilesline4.Clear();

                }
                
            }
        }

    }
}
