/*
 * Shows the groups held by GroupViewMode and lets each group's buttons open the group view or the
 * phone's email or SMS composer addressed to that group's members. Application bar handlers add,
 * remove or import groups, open the About page and start the purchase flow. An ad control is built
 * once in the constructor and placed in abPanel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PeopleGroup.ViewMode;
using PeopleGroup.Model;
using System.Net.NetworkInformation;
using PeopleGroup.Util;
using Microsoft.Phone.Tasks;

using Microsoft.Advertising.Mobile.UI;
using PeopleGroup.GoogleApi;

namespace PeopleGroup
{
    public partial class MainPage : PhoneApplicationPage
    {
        GroupViewMode gvm = GroupViewMode.CreateInstance();
        SmsComposeTask smsTask;
        EmailComposeTask emailTask;
        AdControl adControl;
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
            
            // The data context is set once here, so a different list object assigned to GroupList
            // later is not seen by this page until it is built again.
            this.ContentPanel.DataContext = gvm.GroupList;
            smsTask = new SmsComposeTask();
            emailTask = new EmailComposeTask();
            // Only when the bar holds exactly four buttons is the fourth one replaced by an About
            // button wired to aboutbar_Click; with any other count the bar stays as declared.
            if (this.ApplicationBar.Buttons.Count == 4)
            {
                this.ApplicationBar.Buttons.RemoveAt(3);
                ApplicationBarIconButton abb = new ApplicationBarIconButton(new Uri("/assets/bar/about.png", UriKind.Relative));
                abb.Text = "About";
                abb.Click += new EventHandler(aboutbar_Click);
                this.ApplicationBar.Buttons.Add(abb);
            }

            createAd();
        }

        private void createAd()
        {
            AdControl.TestMode = false;
            // The ad unit's identifiers come from the view model; the control gets a fixed 480 by
            // 80 size.
            adControl = new AdControl(gvm.appid, gvm.unid, AdModel.Contextual, true);
            adControl.Width = 480;
            adControl.Height = 80;

            // Sets the list panel's side margins before the ad is docked at the bottom of abPanel.
            ContentPanel.Margin = new Thickness(12, 0, 12, 0);
            adControl.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            abPanel.Children.Add(adControl);
        }

        private void aboutbar_Click(Object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/View/About.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/View/AddGroup.xaml", UriKind.Relative));
        }

        private void ShowGroupClick(object sender, RoutedEventArgs e)
        {
            // The group name is read from the clicked button's Content, so the template must put
            // the plain group name there.
            var groupName = (sender as Button).Content as string;
            // The group name is the button's content and is put into the query string escaped.
            this.NavigationService.Navigate(new Uri("/View/GroupView.xaml?groupName=" + Uri.EscapeDataString(groupName), UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // Nothing happens without a selected group, and the group is removed only after the
            // user confirms with OK.
            if (this.GroupList.SelectedItem != null)
            {
               MessageBoxResult rr = MessageBox.Show("Are you Remove this Group?",
                                                "Remove Group",
                                                MessageBoxButton.OKCancel);

                if (rr == MessageBoxResult.OK)
                {
                    // GroupList is an ObservableCollection, so removing the item raises a change
                    // notification for bound views.
                    gvm.GroupList.Remove(this.GroupList.SelectedItem as Groups);
                }
            }
        }

        private void GmailBtn_Click(object sender, EventArgs e)
        {

            this.NavigationService.Navigate(new Uri("/View/InputGmail.xaml", UriKind.Relative));
        }

        private void EmailSendClick(object sender, RoutedEventArgs e)
        {
            var groupName = (sender as Button).Content as string;
            // getGroupMail returns the addresses as one string; an empty result shows a message
            // and the composer is not opened.
            string email = gvm.getGroupMail(groupName);
            if (email == string.Empty)
            {
                MessageBox.Show(MessageUtil.NO_SELECT_EMAIL_PEOPLE);
                return;
            }

            emailTask.To = email;
            emailTask.Show();
        }


        private void SmsSendClick(object sender, RoutedEventArgs e)
        {
            var groupName=(sender as Button).Content as string;
            // Same pattern as the email path: an empty phone string stops before the SMS composer
            // is shown.
            string phone = gvm.getGroupPhone(groupName);
            if (phone == string.Empty)
            {
                MessageBox.Show(MessageUtil.NO_SELECT_PHONE_PEOPLE);
                return;
            }

            smsTask.To = phone;
            smsTask.Show();
        }

        private void Buy_Click(Object sender, EventArgs e)
        {
            TrialUtil.buyfull();
        }

        class QuitException : Exception
        {
            public QuitException()
            {
                // Do nothing
            }
        }
    }
}
