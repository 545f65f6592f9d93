// The start: does the phone's part and no more. It creates the app on the stand-in phone, launches it,
// opens the main page and hands the console to the phone.
using System;
using Microsoft.Phone;
using PeopleGroup;

var app = new App();
Device.Launch();
app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
Device.Run(Console.In, Console.Out);
