/*
 * Adds a person to a named group or edits an existing one, with the group and person passed in the
 * page's query string. OnNavigatedTo picks the mode and fills the fields, while the phone and
 * e-mail chooser tasks only write their results into the text boxes. SavePeople then sends the
 * trimmed text to the GroupViewMode instance, creating when no person was loaded and updating
 * otherwise, and moves to the group's page on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace PeopleGroup.View
{
    public partial class EditPeople : PhoneApplicationPage
    {
        private PhoneNumberChooserTask phoneNumberChoose;
        private EmailAddressChooserTask emailAddressChoose;
        private String group_name;
        private Model.People edit_people;
        /// <summary>
        /// The view model from CreateInstance; every lookup, add and update on this page goes
        /// through it.
        /// </summary>
        private ViewMode.GroupViewMode gvm = ViewMode.GroupViewMode.CreateInstance();
        public EditPeople()
        {
            InitializeComponent();
            phoneNumberChoose = new PhoneNumberChooserTask();
            phoneNumberChoose.Completed += phoneNumberChoose_Completed;
            emailAddressChoose = new EmailAddressChooserTask();
            emailAddressChoose.Completed += emailAddressChoose_Completed;
        }

        private void emailAddressChoose_Completed(object sender, EmailResult e)
        {
            // When no address comes back, the box keeps whatever text it already had.
            if (e.Email != null)
            {
                Email_Text.Text = e.Email;
            }
        }

        private void phoneNumberChoose_Completed(object sender, PhoneNumberResult e)
        {
            if (e.PhoneNumber != null)
            {
                phoneText.Text = e.PhoneNumber;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Without groupName the page has no target group, so the else branch leaves if it can;
            // with it, people_name selects edit mode and its absence selects add mode.
            if (NavigationContext.QueryString.ContainsKey("groupName"))
            {
                if (NavigationContext.QueryString.ContainsKey("people_name"))
                {
                    PageTitle.Text = "Edit " + NavigationContext.QueryString["people_name"];
                    Model.People p = gvm.getPeople(NavigationContext.QueryString["groupName"], NavigationContext.QueryString["people_name"]);
                    if (p == null)
                    {
                        MessageBox.Show("The User does not exist.");
                        NavigationService.GoBack();
                    }
                    else if (edit_people == null)
                    {
                        edit_people = p;
                        PeopleName.Text = edit_people.Name;
                        Email_Text.Text = edit_people.Email;
                        phoneText.Text = edit_people.Phone;
                    }
                    else
                    {
                        edit_people = p;
                    }
                }
                else
                {
                    this.PageTitle.Text = "Add People";
                }
                // Set in both modes; createPeople and updatePeople use it as the target group.
                group_name = NavigationContext.QueryString["groupName"];
            }
            else
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        private void PhoneSelBtn_Click(object sender, RoutedEventArgs e)
        {
            phoneNumberChoose.Show();
        }

        private void EmailSelBtn_Click(object sender, RoutedEventArgs e)
        {
            emailAddressChoose.Show();
        }

        /// <summary>
        /// The mode follows from whether OnNavigatedTo loaded a person: edit_people set means
        /// update, null means create.
        /// </summary>
        private void SavePeople(object sender, EventArgs e)
        {
            if (edit_people != null)
            {
                this.updatePeople();
            }
            else
            {
                this.createPeople();
            }
        }

        private void createPeople()
        {
            // A name of only spaces trims to length 0 and is refused; e-mail and phone may be left
            // empty.
            if (this.PeopleName.Text.Trim().Length <= 0)
            {
                MessageBox.Show("People Name Don't is Empty!");
                return;
            }
            Model.People add_people = new Model.People();
            add_people.Name = PeopleName.Text.Trim();
            add_people.Email = Email_Text.Text.Trim();
            add_people.Phone = phoneText.Text.Trim();
            String flag = this.gvm.addPeople(group_name, add_people);
            // addPeople reports by string: the text of true, "True", means added and clears the
            // form, "group" backs out to the previous page, and any other value leaves the page as
            // it is.
            if (flag == true.ToString())
            {
                PeopleName.Text = String.Empty;
                Email_Text.Text = String.Empty;
                phoneText.Text = String.Empty;
                // The group name is escaped so spaces or symbols arrive as one query value.
                this.NavigationService.Navigate(new Uri("/View/GroupView.xaml?groupName=" + Uri.EscapeDataString(group_name), UriKind.Relative));
            }
            else if (flag == "group")
            {
                this.NavigationService.GoBack();
            }

        }

        private void updatePeople()
        {
            // Checked on the trimmed text: a 21-character name is refused, one of 20 is allowed.
            if (this.PeopleName.Text.Trim().Length > 20)
            {
                MessageBox.Show("The name of the group is limited within 20 characters.");
                return;
            }
            if (this.PeopleName.Text.Trim().Length <= 0)
            {
                MessageBox.Show("Group Name Don't is Empty!");
                return;
            }
            // The duplicate search runs only on a rename, so keeping the same name doesn't find
            // the person being edited.
            if (edit_people.Name != PeopleName.Text.Trim())
            {
                Model.People existingPeople = gvm.getPeople(NavigationContext.QueryString["groupName"], PeopleName.Text.Trim());
                if (existingPeople != null)
                {
                    MessageBox.Show("Group Name Is ave");
                    return;
                }
            }

            // Only the new name goes onto edit_people, so UpdatePeople finds it by that name; the new
            // e-mail and phone go in a People of their own, so the group's counts follow them.
            edit_people.Name = PeopleName.Text.Trim();
            Model.People new_people = new Model.People();
            new_people.Name = edit_people.Name;
            new_people.Email = Email_Text.Text.Trim();
            new_people.Phone = phoneText.Text.Trim();
            if (gvm.UpdatePeople(group_name, new_people))
            {
                // Writes the new name back so a later OnNavigatedTo on this page looks the person
                // up by it rather than by the old name.
                NavigationContext.QueryString["people_name"] = edit_people.Name;
                this.NavigationService.Navigate(new Uri("/View/GroupView.xaml?groupName=" + Uri.EscapeDataString(group_name), UriKind.Relative));
            }
            else
            {
                // On a failed update the page returns to the previous one without showing a
                // message.
                NavigationService.GoBack();
            }
        }
    }
}
