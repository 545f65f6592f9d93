/*
 * User control wrapping a progress bar: show makes it visible and indeterminate, hide collapses it
 * and stops the animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeopleGroup.View
{
    public partial class LoadControl : UserControl
    {
        public LoadControl()
        {
            InitializeComponent();
        }

        public void show()
        {
            // Posting through the Dispatcher lets callers on any thread use show and hide, and
            // calls take effect in the order they are queued.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                    this.progressBar1.IsIndeterminate = true;
                }));
        }

        public void hide()
        {
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Visibility = System.Windows.Visibility.Collapsed;
                    this.progressBar1.IsIndeterminate = false;
                }));
        }
    }
}
