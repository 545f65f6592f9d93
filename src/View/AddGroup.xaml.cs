/*
 * Page that reads a group name, trims it, passes it to GroupViewMode.addGroup, and then navigates
 * forward to the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using PeopleGroup.ViewMode;

namespace PeopleGroup.View
{
    public partial class AddGroup : PhoneApplicationPage
    {
        GroupViewMode groupViewMode = GroupViewMode.CreateInstance();
        public AddGroup()
        {
            InitializeComponent();
        }

        private void ApplicationBarIconButtonSave_Click(object sender, System.EventArgs e)
        {

            string gName = this.textBoxGtoupName.Text.Trim();

            // Validation of the name is left to addGroup. Navigation follows whatever that call
            // does with the name.
            groupViewMode.addGroup(gName);

            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
