/*
 * Shows the contacts of the group named by the groupName query value. From this page the user can
 * text, email, delete or copy selected contacts, call one contact, jump to a name, or open the
 * editor. Selection lives in each People object's IsSelect flag; checkSelect collects it, and
 * leaving the page clears it. OnNavigatedTo loads group and builds the copy dialog, so handlers
 * that use group or dialog depend on it having run first.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PeopleGroup.Model;
using PeopleGroup.ViewMode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Phone.Controls;
using Microsoft.Phone.Tasks;
namespace PeopleGroup.View
{
    public partial class GroupView : PhoneApplicationPage
    {
        private GroupViewMode gvm = GroupViewMode.CreateInstance();
        private PickerBoxDialog dialog;
        SmsComposeTask smsTask;
        PhoneCallTask phoneTask;
        EmailComposeTask emailTask;
        /// <summary>
        /// Stays null until OnNavigatedTo finds the group; Delete_peoples and
        /// SearchAutoBox_TextChanged read it.
        /// </summary>
        Groups group;
        public GroupView()
        {
            InitializeComponent();
            smsTask = new SmsComposeTask();
            emailTask = new EmailComposeTask();
            phoneTask = new PhoneCallTask();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            
            // The QueryString indexer throws if groupName is absent from the page URI.
            PageTitle.Text = NavigationContext.QueryString["groupName"] + " Group";
            group = gvm.getGroup(NavigationContext.QueryString["groupName"]);
            if (group == null)
            {
                MessageBox.Show("The Group does not exist.");
                // The list is left unbound in this case, so OnNavigatedFrom finds no ItemsSource
                // to clear.
                NavigationService.GoBack();
            }
            else
            {
                // The list binds the group's own Peoples collection, so removing items from
                // group.Peoples updates the list on screen.
                peopleList.ItemsSource = group.Peoples;
                // Runs on every navigation to the page, so a new dialog, with fresh handlers, is
                // built each time.
                InitPickerBoxDialog();
            }

            
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
			IEnumerable<People> people_Icollection = peopleList.ItemsSource as IEnumerable<People>;
            if (people_Icollection != null)
            {
                foreach (var item in people_Icollection)
                {
                    // The flags sit on People objects that outlive the page, so clearing them
                    // means the next visit starts with nothing selected.
                    item.IsSelect = false;
                }
                peopleList.ItemsSource = null;
            }
        }
        #region

        private void InitPickerBoxDialog()
        {
            dialog = new Phone.Controls.PickerBoxDialog();
            dialog.ItemSource = gvm.GetGroupString(NavigationContext.QueryString["groupName"]);
            SearchAutoBox.ItemsSource = gvm.getGroup(NavigationContext.QueryString["groupName"]).Peoples;
            SearchAutoBox.PopulateComplete();
            dialog.Title = "Please Select a Group";
            // Both Closed and GoBack restore the tray and application bar that Copy_To_Group hid.
            dialog.Closed += dialog_Closed;
            dialog.GoBack += dialog_GoBack;
        }

        void dialog_GoBack(object sender, EventArgs e)
        {
            SystemTray.IsVisible = true;
            ApplicationBar.IsVisible = true;
        }

        void dialog_Closed(object sender, EventArgs e)
        {
            SystemTray.IsVisible = true;
            ApplicationBar.IsVisible = true;
            List<People> selectedPeople = checkSelect();
            if (selectedPeople == null || selectedPeople.Count == 0)
            {
                MessageBox.Show("Please select the contact person before proceed to next step operation.");
                return;
            }
            // The picked item's ToString() is passed as the target group name, together with the
            // people selected when the dialog closed.
            gvm.CopyToGroup(dialog.SelectedItem.ToString(), selectedPeople);
            MessageBox.Show("copy contacts successfully");
        }

        //编辑本组联系人
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Escaping keeps names with spaces or "&" intact, for example "A&B" becomes "A%26B".
            NavigationService.Navigate(new Uri("/View/EditPeople.xaml?groupName=" + Uri.EscapeDataString(NavigationContext.QueryString["groupName"]), UriKind.Relative));
        }

        private void EditPepoleClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // The contact's name comes from the button's Content, which the cast requires to be a
            // string.
            NavigationService.Navigate(new Uri("/View/EditPeople.xaml?groupName=" + Uri.EscapeDataString(NavigationContext.QueryString["groupName"]) + "&people_name=" + Uri.EscapeDataString((string)btn.Content), UriKind.Relative));

        }

        /// <summary>
        /// Never returns null; when nothing is selected it returns an empty list, so callers reach
        /// their "select first" message through the Count check.
        /// </summary>
        private List<People> checkSelect()
        {
            var selectPeoples = new List<People>();
                
            var people_Icollection = peopleList.ItemsSource as IEnumerable<People>;
            foreach (People item in people_Icollection)
            {
                if (item.IsSelect)
                {
                    selectPeoples.Add(item);
                }
            }
            return selectPeoples;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // select all the peoples
            var people_Icollection = peopleList.ItemsSource as IEnumerable<People>;
            foreach (People item in people_Icollection)
            { 
                item.IsSelect = true;
            }
        }

        private void PhoneButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns null when nothing is selected, and an empty list when the selected people all
        /// lack a phone; Button_Click_1 treats both cases as "no phone number."
        /// </summary>
        private List<People> getPhonePeople()
        {
            var listpp = checkSelect();
            if (listpp != null && listpp.Count > 0)
            {
                var listp = new List<People>();
                foreach (People item in listpp)
                {
                    if (item.Phone != null && item.Phone != string.Empty)
                    {
                        listp.Add(item);
                    }
                }
                return listp;
            }
            return null;
        }

        private List<People> getEmailPeople()
        {
            var listpp = checkSelect();
            if (listpp != null && listpp.Count > 0)
            {
                var listp = new List<People>();
                foreach (People item in listpp)
                {
                    if (item.Email != null && item.Email != string.Empty)
                    {
                        listp.Add(item);
                    }
                }
                return listp;
            }
            return null;
        }

        private void Delete_peoples(object sender, EventArgs e)
        {
            List<People> lsp = checkSelect();
            if (lsp == null || lsp.Count == 0)
            {
                MessageBox.Show("Please select the contact person before proceed to next step operation.");
                return;
            }
            var mr = MessageBox.Show("Do you want to delete the contact person you choose.", "Delete People", MessageBoxButton.OKCancel);
            if (mr == MessageBoxResult.OK)
            {
                // The removal is queued on the dispatcher, so it runs after this handler returns,
                // and the SearchAutoBox rebind below executes before it.
                Dispatcher.BeginInvoke(() =>
                {
                    foreach (People item in lsp)
                    {
                        // Skips people no longer present in the bound collection.
                        if ((peopleList.ItemsSource as ObservableCollection<People>).IndexOf(item) != -1)
                        {
                            if (item.Email != null && item.Email != string.Empty)
                            {
                                // Each removed person with a non-empty email or phone lowers the
                                // matching group counter by one.
                                group.Email_Num -= 1;
                            }
                            if (item.Phone != null && item.Phone != string.Empty)
                            {
                                group.Phone_Num -= 1;
                            }
                            // IndexOf finds the first matching entry, and RemoveAt removes exactly
                            // that one.
                            group.Peoples.RemoveAt(group.Peoples.IndexOf(item));
                        }
                    }
                });
                SearchAutoBox.ItemsSource = gvm.getGroup(NavigationContext.QueryString["groupName"]).Peoples;
                SearchAutoBox.PopulateComplete();
            }
        }

        private void Copy_To_Group(object sender, EventArgs e)
        {
            List<People> lsp = checkSelect();
            if (lsp == null || lsp.Count == 0)
            {
                MessageBox.Show("Please select the contact person before proceed to next step operation.");
                return;
            }
            // Hiding the tray and application bar gives the dialog the whole screen; dialog_Closed
            // and dialog_GoBack show them again.
            SystemTray.IsVisible = false;
            ApplicationBar.IsVisible = false;
            dialog.Show();
        }
        #endregion
        //no selectclick
        private void NoSelect_Click(object sender, RoutedEventArgs e)
        {
            // deselect all the peoples
            var people_Icollection = peopleList.ItemsSource as IEnumerable<People>;
            foreach (People item in people_Icollection)
            {
                item.IsSelect = false;
            }
        }
        //发现短息
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var people_Icollection = getPhonePeople();
            if (people_Icollection != null && people_Icollection.Count > 0)
            {
                string phones = "";
                foreach (var item in people_Icollection)
                {
                    // Each number gets a trailing ";", so two contacts give "123;456;".
                    phones += item.Phone + ";";
                }
                smsTask.To = phones;
                smsTask.Show();
            }
            else
            {
                MessageBox.Show("no phone number.");
            }
        }



        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var people_Icollection = getEmailPeople();
            if (people_Icollection != null && people_Icollection.Count > 0)
            {
                string emails = "";
                foreach (var item in people_Icollection)
                {
                    // Addresses are joined the same way as phone numbers, for example "a@x;b@y;".
                    emails += item.Email + ";";
                }
                emailTask.To = emails;
                emailTask.Show();
            }
            else
            {
                MessageBox.Show("no email address.");
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // The button's Content supplies the number to dial and its Tag the display name; a
            // null Tag makes ToString() throw.
            phoneTask.PhoneNumber = button.Content.ToString();
            phoneTask.DisplayName = button.Tag.ToString();
            phoneTask.Show();
        }

        private void Go_home(object sender, EventArgs e)
        {
            // Navigates forward to MainPage, adding a new back-stack entry rather than returning
            // to an earlier page.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void SearchAutoBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // Matching is on the exact, case-sensitive full name. Every match triggers a scroll,
            // so with duplicate names the last one wins.
            for (int i = 0; i < group.Peoples.Count; i++)
            {
                if (SearchAutoBox.Text == group.Peoples[i].Name)
                {
                    peopleList.ScrollTo(group.Peoples[i]);
                }
            }
        }
    }
}
