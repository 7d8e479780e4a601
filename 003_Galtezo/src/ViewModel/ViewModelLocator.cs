using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace Galtezo.ViewModel
{
    /// <summary>
    /// Hands out one shared instance of each view model. The code makes a new locator wherever it
    /// needs a view model, so making one builds nothing: each view model is built on its first
    /// request and kept.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
            SimpleIoc.Default.Register<BLFViewModel>();
            SimpleIoc.Default.Register<IntegrationViewModel>();
            SimpleIoc.Default.Register<HistoryViewModel>();
            SimpleIoc.Default.Register<ContactBookViewModel>();
            SimpleIoc.Default.Register<AdvancedSettingsViewModel>();
            SimpleIoc.Default.Register<CallQualityViewModel>();
            SimpleIoc.Default.Register<LicenseViewModel>();
        }

        public MainViewModel MainViewModel => ServiceLocator.Current.GetInstance<MainViewModel>();

        public SettingsViewModel SettingsViewModel => ServiceLocator.Current.GetInstance<SettingsViewModel>();

        public BLFViewModel BLFViewModel => ServiceLocator.Current.GetInstance<BLFViewModel>();

        public IntegrationViewModel IntegrationViewModel => ServiceLocator.Current.GetInstance<IntegrationViewModel>();

        public HistoryViewModel HistoryViewModel => ServiceLocator.Current.GetInstance<HistoryViewModel>();

        public ContactBookViewModel ContactBookViewModel => ServiceLocator.Current.GetInstance<ContactBookViewModel>();

        public AdvancedSettingsViewModel AdvancedSettingsViewModel => ServiceLocator.Current.GetInstance<AdvancedSettingsViewModel>();

        public CallQualityViewModel CallQualityViewModel => ServiceLocator.Current.GetInstance<CallQualityViewModel>();

        public LicenseViewModel LicenseViewModel => ServiceLocator.Current.GetInstance<LicenseViewModel>();
    }
}
