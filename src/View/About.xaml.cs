/*
 * Lets the user reach the app's makers from the About page: two link handlers open the e-mail
 * composer with a fixed recipient and one opens the browser at a fixed site, using task objects
 * made once in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace PeopleGroup.View
{
    public partial class About : PhoneApplicationPage
    {
        private EmailComposeTask em;
        private WebBrowserTask webtask;
        public About()
        {
            InitializeComponent();
            em = new EmailComposeTask();
            webtask = new WebBrowserTask();
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            em.To = "support@vendor.example";
            em.Show();
        }

        private void HyperlinkButton_Click_1(object sender, RoutedEventArgs e)
        {
            webtask.URL = "http://www.vendor.example";
            webtask.Show();
        }

        /// <summary>
        /// The same compose task is reused, so only To changes between the two e-mail links.
        /// </summary>
        private void hbmat_Click(object sender, RoutedEventArgs e)
        {
            em.To = "author@mail.example";
            em.Show();
        }
    }
}
