/*
 * Holds one holiday, with a name, a date and a calendar code, parsed from a comma-separated line,
 * and raises PropertyChanged from each setter so that bound views update.
 */
using System;

namespace AutoMate.Triggers.Stock.UI.ViewModels
{
    public class HolidayViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private DateTime _date;
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        private int _calendarCode;
        public int CalendarCode
        {
            get
            {
                return _calendarCode;
            }
            set
            {
                _calendarCode = value;
                OnPropertyChanged("CalendarCode");
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Fields are read by position as name, date, then calendar code, and anything after the
        /// third is ignored; for example "A,x,3" gives the name A, code 3 and date MinValue,
        /// because x does not parse. The fields are assigned directly, so no change events fire
        /// during construction.
        /// </summary>
        public HolidayViewModel(string entry)
        {
            string[] vars = entry.Split(',');
            if (vars.Length > 2)
            {
                _name = vars[0];
                // The code is parsed before the date and without a guard, so a non-numeric third
                // field throws out of the constructor.
                _calendarCode = int.Parse(vars[2]);
                try
                {
                    // DateTime.Parse follows the current culture, so the same text can parse
                    // differently on another machine; a failure falls back to MinValue.
                    _date = DateTime.Parse(vars[1]);
                }
                catch
                {
                    _date = DateTime.MinValue;
                }
            }
            else if (vars.Length > 1)
            {
                _name = vars[0];
                // With only two fields, the calendar code defaults to 0.
                _calendarCode = 0;
                try
                {
                    _date = DateTime.Parse(vars[1]);
                }
                catch
                {
                    _date = DateTime.MinValue;
                }
            }
            else if (vars.Length > 0)
            {
                // A line with no comma gives only a name.
                _name = vars[0];
                _date = DateTime.MinValue;
                _calendarCode = 0;
            }
            else
            {
                _name = string.Empty;
                _date = DateTime.MinValue;
                _calendarCode = 0;
            }
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of serialized state.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
