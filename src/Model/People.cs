/*
 * Holds one contact's name, e-mail and phone plus a selection flag; only IsSelect raises
 * PropertyChanged, so bound views follow changes to the flag but not later edits to the three text
 * properties.
 */
using System;
using System.ComponentModel;

namespace PeopleGroup.Model
{
    public class People : INotifyPropertyChanged
    {
        public String Name { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }

        private bool _isSelect;
        public bool IsSelect
        {
            get
            {
                return _isSelect;
            }
            set
            {
                _isSelect = value;
                RaisePropertyChanged("IsSelect");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify Silverlight that a property has changed.
        private void RaisePropertyChanged(String propertyName)
        {
            // With no subscriber the event is null, so the check avoids a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
