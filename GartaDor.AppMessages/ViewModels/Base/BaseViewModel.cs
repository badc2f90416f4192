/*
 * Base of the page view models: each gives its page a Title and raises change notifications by
 * property name.
 */
using System.Runtime.CompilerServices;
using GartaDor.AppMessages.ViewModels.Base;

namespace GartaDor.AppMessages.ViewModels
{
    public abstract class BaseViewModel : ExtendedBindableObject
    {
        bool _runningOperation;

        public abstract string Title { get; }

        public bool RunningOperation
        {
            get { return _runningOperation; }
            set
            {
                if (_runningOperation != value)
                {
                    _runningOperation = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters can call this
        /// with no argument.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
