/*
 * Imports Google contacts in steps. First it signs in and keeps the auth token, then either
 * downloads all contacts into a selectable list or downloads groups and their members into the
 * local group list. Selected contacts can be copied into a local group through a picker dialog.
 * The callbacks post their UI work through the Dispatcher. The four show methods switch which of
 * the loader, input, selection and list panes is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PeopleGroup.GoogleApi;
using System.Threading;
using PeopleGroup.Event;
using PeopleGroup.Model;
using System.Collections.ObjectModel;
using PeopleGroup.ViewMode;
using Phone.Controls;
using PeopleGroup.Util;

namespace PeopleGroup.View
{
    public partial class InputGmail : PhoneApplicationPage
    {
        GroupViewMode gvm = GroupViewMode.CreateInstance();
        /// <summary>
        /// Set by the sign-in callback to the response text from "Auth=" onward; both import
        /// buttons pass it to the Google API calls.
        /// </summary>
        string auth = "";
        /// <summary>
        /// Bound to ListGrid; filled one contact at a time on the UI thread by createPeopleList.
        /// </summary>
        ObservableCollection<People> GPeoples;
        /// <summary>
        /// Filled by getAllGroups before getAllGroupContacts reads it; maps each membership key to
        /// the text handed to addGoogleGroup.
        /// </summary>
        Dictionary<string, string> Ggroups;
        PickerBoxDialog dialog;
        public InputGmail()
        {
            InitializeComponent();
            InitPickerBoxDialog();

            GPeoples = new ObservableCollection<People>();
            ListGrid.DataContext = GPeoples;
        }

        private void InitPickerBoxDialog()
        {
            dialog = new PickerBoxDialog();
            // The group names are read once, when the page is built.
            dialog.ItemSource = gvm.GetGroupString("");
            dialog.Title = "Please Select a Group";
            dialog.Closed += new EventHandler(dialog_Closed);
            dialog.GoBack += new EventHandler(dialog_GoBack);

        }

        void dialog_GoBack(object sender, EventArgs e)
        {
            // Restores the tray and bar that copyGroup_Click hid, without copying anything.
            SystemTray.IsVisible = true;
            this.ApplicationBar.IsVisible = true;
        }

        void dialog_Closed(object sender, EventArgs e)
        {
            SystemTray.IsVisible = true;
            this.ApplicationBar.IsVisible = true;
            // The chosen contacts go into the group picked in the dialog, named by SelectedItem's
            // text; an empty selection shows a message instead.
            List<People> plist = checkSelect();
            if (plist == null || plist.Count == 0)
            {
                MessageBox.Show(MessageUtil.NO_SELECT_PEOPLE);
                return;
            }
            gvm.CopyToGroup(dialog.SelectedItem.ToString(), plist);
            MessageBox.Show("The contacts has been imported successfully.");
        }

        private void SinginBtn_Click(object sender, RoutedEventArgs e)
        {
            this.LoadControl.show();
            this.InputGrid.Visibility = System.Windows.Visibility.Collapsed;
            this.ListGrid.Visibility = System.Windows.Visibility.Collapsed;
            // Shows the loader and hides both input and list panes while the login request runs.
            GoogleApi.GoogleApi.Login(this.EmailText.Text, this.PassText.Password, (obj, args) =>
                {
                    if (args.IsError)
                    {
                        this.Dispatcher.BeginInvoke(() =>
                            {
                                MessageBox.Show(MessageUtil.SIGNIN_ERROR);
                                showinput();
                            
                            });

                        return ;
                    }
                    var result = args.Response;
                    // The prefix is kept. For a response "SID=a\nAuth=xyz", auth becomes
                    // "Auth=xyz". When no "Auth=" is found and there is no error, no pane change
                    // is posted, so the loader stays shown.
                    int authIndex = result.IndexOf("Auth=");
                    if (authIndex > -1)
                    {
                        auth = result.Substring(authIndex);
                        showSel();
                    }
                });
        }

        /// <summary>
        /// Each show method sets all four panes at once, so exactly one of them ends up visible.
        /// </summary>
        private void showSel()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LoadControl.hide();
                this.InputGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.ListGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.SelGrid.Visibility = System.Windows.Visibility.Visible;
            }));
        }

        private void showLoad()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LoadControl.show();
                this.InputGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.ListGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.SelGrid.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        private void showinput()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LoadControl.hide();
                this.InputGrid.Visibility = System.Windows.Visibility.Visible;
                this.ListGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.SelGrid.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        private void showList()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LoadControl.hide();
                this.InputGrid.Visibility = System.Windows.Visibility.Collapsed;
                this.ListGrid.Visibility = System.Windows.Visibility.Visible;
                this.SelGrid.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        public void getAllContacts(string auth)
        {
            GoogleApi.GoogleApi.GetAllContacts(auth, (obj, args) =>
            {
                if (args.IsError)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show(MessageUtil.LOADING_ERROR);
                        showSel();
                    });
                    return;
                }
                // The response text is parsed into People objects before the list is handed to a
                // worker thread.
                List<People> peoples = GoogleApi.GoogleApi.GetAllContacts(args.Response);
                
                // Posting contacts from a worker thread keeps the UI thread free. IsBackground
                // lets the process exit without waiting for it.
                Thread createcontacts = new Thread(new ParameterizedThreadStart(this.createPeopleList));
                createcontacts.IsBackground = true;
                createcontacts.Start(peoples);   
            });
        }

        public void getAllGroups(string auth)
        {
            GoogleApi.GoogleApi.GetGroups(auth, (obj, args) =>
            {
                if (args.IsError)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show(MessageUtil.LOADING_ERROR);
                        showSel();
                    });
                    return;
                }
                Ggroups = GoogleApi.GoogleApi.GetAllGroups(args.Response);
                // Chaining here ensures Ggroups is filled before the members are mapped onto it.
                getAllGroupContacts(auth);
            });
        }

        public void getAllGroupContacts(string auth)
        {
            GoogleApi.GoogleApi.GetAllContacts(auth, (obj, args) =>
            {
                if (args.IsError)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show(MessageUtil.LOADING_ERROR);
                        showSel();
                    });
                    return;
                }
                Dictionary<string, List<People>> grouppeoples = GoogleApi.GoogleApi.getGroupPeople(args.Response);
                // The list is created if missing, so addGoogleGroup and CopyToGroup have a
                // collection to add to.
                if (gvm.GroupList == null)
                {
                    gvm.GroupList = new ObservableCollection<Groups>();
                }
                Dispatcher.BeginInvoke( ()=>
                {
                    // For a key found in Ggroups, members go into the group that addGoogleGroup
                    // returns. The key "none" sends members to a group named "other". Any other
                    // key is skipped. The page then goes back.
                    foreach (KeyValuePair<string, List<People>> kvp in grouppeoples)
                    {
                        if (Ggroups.ContainsKey(kvp.Key))
                        {
                            gvm.CopyToGroup(gvm.addGoogleGroup(Ggroups[kvp.Key]), kvp.Value);
                        }
                        else if (kvp.Key == "none")
                        {
                            gvm.addGoogleGroup("other");
                            gvm.CopyToGroup("other", kvp.Value);
                        }
                    }
                    this.NavigationService.GoBack();
                });
            });
        }

        /// <summary>
        /// Runs on the worker thread. Each contact is posted separately, and after every eighth one
        /// (i = 8, 16, ...) the thread sleeps 5 ms so the UI queue can drain.
        /// </summary>
        private void createPeopleList(Object p)
        {
            Dispatcher.BeginInvoke(() =>
            {
                showList();
            });
            List<People> peoples = p as List<People>;
            int i = 1;
            foreach(People tmp in peoples)
            {
                if(i%8 == 0)
                {
                    Thread.Sleep(5);
                }
                // The local copy gives each posted lambda its own contact rather than a shared
                // loop variable.
                People peopleitem = tmp;
                Dispatcher.BeginInvoke(() =>
                    {
                        GPeoples.Add(peopleitem);
                    });
                i++;
            }

        }

        private void copyGroup_Click(object sender, RoutedEventArgs e)
        {
            if (this.peopleList.SelectedItems != null)
            {
                // The tray and bar stay hidden while the picker is open; dialog_Closed or
                // dialog_GoBack shows them again.
                SystemTray.IsVisible = false;
                this.ApplicationBar.IsVisible = false;
                dialog.Show();
            }
        }

        private List<People> checkSelect()
        {
            // Always returns a list, empty when nothing is selected, and skips null entries.
            List<People> plist = new List<People>();
            if (this.peopleList.SelectedItems != null)
            {
               
                foreach (var people in this.peopleList.SelectedItems)
                {
                    
                    if (people != null)
                    {
                        plist.Add(people as People);
                    }
                }
            }
            return plist;

        }

        private void Go_home(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Imports Google groups with their members; Button_Click_1 lists all contacts for
            // manual selection instead.
            showLoad();
            getAllGroups(auth);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            showLoad();
            getAllContacts(auth);
        }
    }
}
