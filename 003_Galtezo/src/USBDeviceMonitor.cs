/*
 * Watches the Windows audio render device list through a DeviceWatcher and resets the softphone's
 * media when a device appears or disappears. The constructor wires the watcher events and Start
 * begins enumeration. Devices reported before EnumerationCompleted are only recorded, while later
 * additions and any removals show a toast and queue a media teardown on the WPF dispatcher through
 * MediaHandler and EventController. knownDeviceIds and deviceCollection are the state shared by
 * the add, update and remove handlers, and the isInitialEnumeration flag separates the startup
 * batch from real changes.
 */
using Galtezo.Logger;
using Galtezo.Model.NotificationService;
using Galtezo.Model.SoftphoneEngine;
using Ozeki.VoIP;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using System.IO;
using Galtezo.Properties.Languages;
using System.Windows;
using Ozeki.Network;
using System.Runtime.ExceptionServices;
using System.Security;
using static Galtezo.Logger.Log4Net;

public class USBDeviceMonitor
{
    DeviceWatcher audioRenderWatcher;
    /// <summary>
    /// Devices currently present, searched by Id when an update or removal arrives.
    /// </summary>
    ObservableCollection<DeviceInformation> deviceCollection;
    public MediaHandler mediaHandler;
    private HashSet<string> initialDeviceIds;
    // Define the file path for the icon.
    string iconFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evbenex\\Galtezo\\netgsmresources\\");
    /// <summary>
    /// Ids already seen, so a repeated Added event for the same Id does not fire a second arrival.
    /// </summary>
    private HashSet<string> knownDeviceIds;
    /// <summary>
    /// True until the watcher reports EnumerationCompleted, and nothing sets it back to true, so a
    /// second Start after Stop treats enumerated devices whose Id is not in knownDeviceIds as new
    /// arrivals.
    /// </summary>
    private bool isInitialEnumeration;

    public USBDeviceMonitor()
    {
        deviceCollection = new ObservableCollection<DeviceInformation>();
        knownDeviceIds = new HashSet<string>();
        isInitialEnumeration = true;

        if (this.mediaHandler == null)
        {
            // Every monitor works on the shared MediaHandler.Instance.
            this.mediaHandler = MediaHandler.Instance;
        }

        // Initialize the device watcher for audio render devices
        audioRenderWatcher = DeviceInformation.CreateWatcher(DeviceClass.AudioRender);
        // The handlers are attached here, before Start, so the watcher's first Added events during
        // enumeration are not missed.
        audioRenderWatcher.Added += DeviceAdded;
        audioRenderWatcher.Updated += DeviceUpdated;
        audioRenderWatcher.Removed += DeviceRemoved;
        audioRenderWatcher.EnumerationCompleted += EnumerationCompleted;
        audioRenderWatcher.Stopped += WatcherStopped;
    }

    public void Start()
    {
        // Calling Start while the watcher is already running or has finished enumerating does
        // nothing, instead of restarting it.
        if (audioRenderWatcher.Status != DeviceWatcherStatus.Started &&
            audioRenderWatcher.Status != DeviceWatcherStatus.EnumerationCompleted)
        {
            audioRenderWatcher.Start();
            Log("Device watcher started.");
        }
    }

    public void Stop()
    {
        // Stop runs from the Started or EnumerationCompleted state, the states in which a running
        // watcher can be stopped.
        if (audioRenderWatcher.Status == DeviceWatcherStatus.Started ||
            audioRenderWatcher.Status == DeviceWatcherStatus.EnumerationCompleted)
        {
            audioRenderWatcher.Stop();
            Log("Device watcher stopped.");
        }
    }

    private void DeviceAdded(DeviceWatcher sender, DeviceInformation deviceInfo)
    {
        // The startup batch is recorded without a toast or media reset, because these devices were
        // present before monitoring began.
        if (isInitialEnumeration)
        {
            knownDeviceIds.Add(deviceInfo.Id);
            deviceCollection.Add(deviceInfo);
            Log("Initial Device Found: " + deviceInfo.Name + " (Id: " + deviceInfo.Id + ")");
        }
        else
        {
            // An Id already in knownDeviceIds is ignored, so only the first Added event for a
            // device triggers USBEventArrived_Creation.
            if (!knownDeviceIds.Contains(deviceInfo.Id))
            {
                knownDeviceIds.Add(deviceInfo.Id);
                // Devices added after enumeration enter deviceCollection here, alongside the
                // devices recorded at startup.
                deviceCollection.Add(deviceInfo);
                Log("Device Added: " + deviceInfo.Name + " (Id: " + deviceInfo.Id + ")");
                USBEventArrived_Creation(deviceInfo.Name);
            }
        }
    }

    private void DeviceUpdated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
    {
        // Linear search, and only the first entry with a matching Id is updated. Updates for Ids
        // not in deviceCollection are dropped, and no media action follows an update.
        foreach (var device in deviceCollection)
        {
            if (device.Id == deviceInfoUpdate.Id)
            {
                device.Update(deviceInfoUpdate);
                Log("Device Updated: " + device.Name + " (Id: " + device.Id + ")");
                break;
            }
        }
    }

    private void DeviceRemoved(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
    {
        // Dropping the Id means the same device plugged in again passes the Contains check in
        // DeviceAdded and counts as a new arrival.
        if (knownDeviceIds.Contains(deviceInfoUpdate.Id))
        {
            knownDeviceIds.Remove(deviceInfoUpdate.Id);
        }

        // The reaction is tied to deviceCollection, so removing a device found during the startup
        // enumeration also triggers the teardown.
        var device = deviceCollection.SingleOrDefault(d => d.Id == deviceInfoUpdate.Id);
        if (device != null)
        {
            deviceCollection.Remove(device);
            Log("Device Removed: " + device.Name + " (Id: " + device.Id + ")");
            USBEventArrived_Deletion();
        }
    }

    private void EnumerationCompleted(DeviceWatcher sender, object args)
    {
        isInitialEnumeration = false;
        Log("Enumeration completed. Watching for updates...");
    }

    private void WatcherStopped(DeviceWatcher sender, object args)
    {
        Log("Device watcher stopped.");
    }

    private void Log(string message)
    {
        log4galtezo.Info(message);
    }

    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    private void USBEventArrived_Creation(string deviceName)
    {
        log4galtezo.Debug("USB Medya Cihazı Sisteme Eklendi");

        // Toast text is the localized arrival message with the device name filled in.
        NotificationServiceFactory.CreateNotificationService().ShowToast(string.Format(Lang.Toastusbarrived, deviceName), iconFilePath + "toastIcons\\blue.png");

        System.Windows.Threading.DispatcherOperation dispatchusbremoved;

        try
        {
            // The captured local must be definitely assigned before the lambda reads it. The null
            // check inside the lambda also covers the delegate running before BeginInvoke's result
            // is stored.
            dispatchusbremoved = null;

            // BeginInvoke queues the media work on the UI thread and returns at once. The SIP
            // re-registration below can therefore run before makeusbarrivedops has finished.
            dispatchusbremoved = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    makeusbarrivedops();
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Usb Medya Driver eklemesi tespiti esnasında hata ile karşılaşıldı " + ex.ToString());
                    if (dispatchusbremoved != null)
                    {
                        dispatchusbremoved.Abort();
                    }
                }

            }));


        }
        catch (Exception err)
        {
            // Catches failures in queuing the work itself, for example when Application.Current is
            // null.
            log4galtezo.Error("Usb Medya Driver eklemesi tespiti esnasında hata ile karşılaşıldı " + err.ToString());
        }

        // Re-registers only a line that exists and is in RegState.Error. Each pass through this
        // branch adds one more subscription of sipAccount_RegStateChanged.
        if (SoftphoneHandler.phoneLine != null)
        {
            if (SoftphoneHandler.phoneLine.RegState == RegState.Error)
            {

                log4galtezo.Debug("USBEventArrived_Creation event triggered register.");
                SoftphoneHandler.softphone.RegisterPhoneLine(SoftphoneHandler.phoneLine);
                SoftphoneHandler.phoneLine.RegistrationStateChanged += EventController.sipAccount_RegStateChanged;
            }
        }

    }

    /// <summary>
    /// On .NET Framework, HandleProcessCorruptedStateExceptions lets this method's catch block also
    /// receive corrupted-state exceptions such as access violations.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    public void makeusbarrivedops() {

        try
        {
            log4galtezo.Debug("USB Medya eklemesi algılandı");

            // True when either the microphone or the speaker is missing or stopped. For example,
            // with a running microphone and a null speaker, all ringing, tones and media devices
            // are stopped before the change is announced.
            if (this.mediaHandler.microphone == null || (this.mediaHandler.microphone != null && (this.mediaHandler.microphone.State.ToString().ToLower().Equals("stopped")) || (this.mediaHandler.speaker == null || (this.mediaHandler.speaker != null && this.mediaHandler.speaker.State.ToString().ToLower().Equals("stopped")))))
            {
                this.mediaHandler.StopRingDevice("UsbArrive");
                this.mediaHandler.StopMediaDevices("UsbArrive");
                this.mediaHandler.StopIncomingRinging();
                this.mediaHandler.StopOutgoingRinging();
                this.mediaHandler.StopAutoAnswerTone();
                this.mediaHandler.StopHangupTone();
            }

           // Each of these waits blocks the dispatcher thread for 500 ms, so arrival handling
           // holds the UI for about 1.5 seconds.
           Task.Delay(500).Wait();

            // EventController is notified between the two checks, so the second check sees
            // whatever devices its handlers left behind.
            EventController.USBDeviceChangedEvent("UsbArrived");

            Task.Delay(500).Wait();

            // Same test repeated after the notification. If a device is still missing or stopped,
            // the media pipeline is destroyed and the microphone is disposed and nulled.
            if (this.mediaHandler.microphone == null || (this.mediaHandler.microphone != null && (this.mediaHandler.microphone.State.ToString().ToLower().Equals("stopped")) || (this.mediaHandler.speaker == null || (this.mediaHandler.speaker != null && this.mediaHandler.speaker.State.ToString().ToLower().Equals("stopped")))))
            {

                this.mediaHandler.StopRingDevice("UsbArrive");
                this.mediaHandler.StopMediaDevices("UsbArrive");
                this.mediaHandler.StopIncomingRinging();
                this.mediaHandler.StopOutgoingRinging();
                this.mediaHandler.StopAutoAnswerTone();
                this.mediaHandler.StopHangupTone();
                if (this.mediaHandler.dtmfPlayer != null)
                {
                    this.mediaHandler.dtmfPlayer.Stop();
                }
                this.mediaHandler.DestroyEverything();
                if (this.mediaHandler.microphone != null)
                {
                    this.mediaHandler.microphone.Dispose();
                    this.mediaHandler.microphone = null;
                }
            }

            Task.Delay(500).Wait();

            // Runs whether or not the teardown above happened, to continue with the refreshed
            // devices.
            this.mediaHandler.SubmitContinueAfterRefreshExecute("UsbArrived");

        }
        catch(Exception ex)
        {
            // Every exception ends here, so the catch inside the dispatcher lambda only sees
            // errors raised outside this method.
            log4galtezo.Error("USB Medya eklemesi algılandığı esnada hata ile karşılaşıldı " + ex.ToString());
        }
    }

    private void USBEventArrived_Deletion()
    {
        log4galtezo.Debug("USB Medya Cihazı Sistemden Çıkarıldı");

        // Unlike arrival, the removal toast carries no device name and no SIP re-registration
        // follows.
        NotificationServiceFactory.CreateNotificationService().ShowToast(Lang.Toastusbremoved, iconFilePath + "toastIcons\\blue.png");

        System.Windows.Threading.DispatcherOperation dispatchusbanarrived;

        try
        {
            dispatchusbanarrived = null;

            dispatchusbanarrived = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    makeusbremoveops();
                }
                catch (Exception ex)
                {
                    log4galtezo.Error("Usb Medya Driver çıkarılması tespiti esnasında hata ile karşılaşıldı " + ex.ToString());
                    if (dispatchusbanarrived != null)
                    {
                        dispatchusbanarrived.Abort();
                    }
                }

            }));


        }
        catch (Exception err)
        {
            log4galtezo.Error("Usb Medya Driver çıkarılması tespiti esnasında hata ile karşılaşıldı " + err.ToString());
        }

    }

    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    public void makeusbremoveops()
    {
        try
        {
            // Removal tears media down without checking device state first, then repeats the stops
            // after EventController has reacted.
            this.mediaHandler.StopRingDevice("UsbRemove");
            this.mediaHandler.StopMediaDevices("UsbRemove");
            this.mediaHandler.StopIncomingRinging();
            this.mediaHandler.StopOutgoingRinging();
            this.mediaHandler.StopAutoAnswerTone();
            this.mediaHandler.StopHangupTone();

            Task.Delay(500).Wait();
            EventController.USBDeviceChangedEvent("UsbRemoved");
            Task.Delay(500).Wait();

            this.mediaHandler.StopRingDevice("UsbRemove");
            this.mediaHandler.StopMediaDevices("UsbRemove");
            this.mediaHandler.StopIncomingRinging();
            this.mediaHandler.StopOutgoingRinging();
            this.mediaHandler.StopAutoAnswerTone();
            this.mediaHandler.StopHangupTone();
            if (this.mediaHandler.dtmfPlayer != null)
            {
                this.mediaHandler.dtmfPlayer.Stop();
            }
            // Same full teardown as the second arrival branch, leaving microphone null.
            this.mediaHandler.DestroyEverything();
            if (this.mediaHandler.microphone != null)
            {
                this.mediaHandler.microphone.Dispose();
                this.mediaHandler.microphone = null;
            }

            Task.Delay(500).Wait();

        }
        catch(Exception ex)
        {
            // Errors are logged only when debug logging is enabled, and are otherwise swallowed.
            if (log4galtezo.IsDebugEnabled)
            {
                log4galtezo.Debug("USB Medya çıkarılması algılandığı esnada hata ile karşılaşıldı " + ex.ToString());
            }
        }
    }
}
