using System.ComponentModel;

namespace Shared.ViewModel
{
    /// <summary>
    /// Abstract, so it is only created through a derived view model.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
