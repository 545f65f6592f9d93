// The start: does the phone's part and no more. It creates the app on the stand-in phone, launches it,
// opens the main page and hands the console to the phone. Its argument, if any, is the address of the
// Google server that the app's Google import talks to.
using System;
using Microsoft.Phone;
using PeopleGroup;

if (args.Length > 0) PeopleGroup.GoogleApi.GoogleApi.Server = args[0];
var app = new App();
Device.Launch();
app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
Device.Run(Console.In, Console.Out);
