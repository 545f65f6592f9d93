/*
 * Holds one named contact group: its member collection plus running counts of members with an
 * email address and with a phone number. Setting either count raises PropertyChanged with that
 * property's name so bound views refresh; replacing Name or Peoples raises nothing.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PeopleGroup.Model
{
    public class Groups : INotifyPropertyChanged
    {
        public string Name { get; set; }

        private int _email_Num;


        private int _phone_Num;

        /// <summary>
        /// 分组中包含联系人的邮箱地址数目
        /// </summary>
        public int Email_Num
        {
            get
            {
                return _email_Num;
            }
            set
            {
                _email_Num = value;
                RaisePropertyChanged("Email_Num");
            }
        }

        /// <summary>
        /// 分组中包含联系人的手机号的数目
        /// </summary>
        public int Phone_Num
        {
            get
            {
                return _phone_Num;
            }
            set
            {
                _phone_Num = value;
                RaisePropertyChanged("Phone_Num");
            }
        }

        /// <summary>
        /// 分组中的联系人
        /// </summary>
        public ObservableCollection<People> Peoples { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Checked for null because the event has no handlers until something subscribes; with
            // none, setting a count only stores the value.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
