/*
 * Pairs a display label with an arbitrary tag object and raises PropertyChanged from each setter
 * so bound controls refresh.
 */
using System;

namespace AutoMate.Triggers.Stock.UI.ViewModels
{
    public class SimpleTagViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties
        private string _label;
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        private object _tag;
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
                OnPropertyChanged("Tag");
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Assigns the backing fields directly, so no change notification fires during
        /// construction.
        /// </summary>
        public SimpleTagViewModel(string label, object tag)
        {
            _label = label;
            _tag = tag;
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of any serialized copy.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Nothing is raised while there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
