/*
 * Checks the data rules directly, without the pages: GroupViewMode's group and member operations,
 * saving and loading through IsoUtil, the visibility converters and the GoogleApi feed readers.
 * Each test's constructor sends Device output to a private writer and resets the group list to
 * just Family. The assembly-wide attribute runs all test classes one at a time, because they share
 * Device's static output, the phone and the isolated store file.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone;
using PeopleGroup.Model;
using PeopleGroup.Util;
using PeopleGroup.Util.Converters;
using PeopleGroup.ViewMode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeopleGroup.Tests
{
    /// <summary>The rules that the pages rest on, through GroupViewMode, GoogleApi, IsoUtil and the converters.</summary>
    public class RulesTests
    {
        readonly GroupViewMode gvm = GroupViewMode.CreateInstance();
        readonly StringWriter output = new StringWriter();

        public RulesTests()
        {
            Device.Output = output;
            // A new, empty collection keeps members and groups from earlier tests out of this one.
            gvm.GroupList = new ObservableCollection<Groups>();
            gvm.addGroup("Family");
        }

        static People P(string name, string email = "", string phone = "") => new People { Name = name, Email = email, Phone = phone };

        [Fact]
        public void AddGroupRefusesOverlongEmptyAndDuplicateNames()
        {
            // 21 characters is refused and 20 is accepted, so 20 is the inclusive limit.
            gvm.addGroup(new string('x', 21));
            gvm.addGroup("");
            gvm.addGroup("Family");
            gvm.addGroup(new string('y', 20));
            Assert.Equal(new[] { "Family", new string('y', 20) }, gvm.GroupList.Select(g => g.Name));
            Assert.Contains("limited within 20 characters", output.ToString());
            Assert.Contains("Group Name Don't is Empty!", output.ToString());
            Assert.Contains("Group Name Is ave", output.ToString());
        }

        [Fact]
        public void AddPeopleSortsRefusesDuplicatesAndCounts()
        {
            // addPeople reports by string: "True" when added, "False" for a duplicate or empty
            // name, and "group" when the group does not exist.
            Assert.Equal("True", gvm.addPeople("Family", P("Zed", phone: "555")));
            Assert.Equal("True", gvm.addPeople("Family", P("Amy", "amy@x.org")));
            Assert.Equal("True", gvm.addPeople("Family", P("Bob", "bob@x.org", "666")));
            Assert.Equal("False", gvm.addPeople("Family", P("Amy")));
            Assert.Equal("False", gvm.addPeople("Family", P("")));
            Assert.Equal("group", gvm.addPeople("Nobody", P("Cy")));
            var family = gvm.getGroup("Family");
            Assert.Equal(new[] { "Amy", "Bob", "Zed" }, family.Peoples.Select(p => p.Name));
            // Amy brings an e-mail, Zed a phone and Bob both, so the result is (2, 2).
            Assert.Equal((2, 2), (family.Email_Num, family.Phone_Num));
            // Numbers follow the sorted member order (Bob, then Zed), each ending in ';'. An
            // unknown group gives an empty string.
            Assert.Equal("666;555;", gvm.getGroupPhone("Family"));
            Assert.Equal("amy@x.org;bob@x.org;", gvm.getGroupMail("Family"));
            Assert.Equal("", gvm.getGroupPhone("Nobody"));
        }

        [Fact]
        public void UpdatePeopleMovesTheCounts()
        {
            gvm.addPeople("Family", P("Amy", phone: "555"));
            // The update replaces Amy's phone 555 with an empty one and adds an e-mail, so the
            // counts move from (0, 1) to (1, 0). A name not in the group gives false.
            Assert.True(gvm.UpdatePeople("Family", P("Amy", email: "amy@x.org")));
            Assert.False(gvm.UpdatePeople("Family", P("Nobody")));
            var family = gvm.getGroup("Family");
            Assert.Equal((1, 0), (family.Email_Num, family.Phone_Num));
            Assert.Equal("amy@x.org", family.Peoples[0].Email);
        }

        [Fact]
        public void CopyToGroupSkipsNamesAlreadyThereAndCounts()
        {
            gvm.addGroup("Works");
            gvm.addPeople("Works", P("Bob", phone: "666"));
            gvm.CopyToGroup("Works", new[] { P("Zed", "z@x.org", "555"), P("Bob", "b@x.org"), P("Amy") });
            var works = gvm.getGroup("Works");
            Assert.Equal(new[] { "Amy", "Bob", "Zed" }, works.Peoples.Select(p => p.Name));
            Assert.Equal((1, 2), (works.Email_Num, works.Phone_Num));
            // GetGroupString lists every group except the one named.
            Assert.Equal(new[] { "Family" }, gvm.GetGroupString("Works"));
        }

        [Fact]
        public void GroupsSurviveSaveAndLoad()
        {
            gvm.addPeople("Family", P("Amy", "amy@x.org", "555"));
            // Saving writes Groups.dat and loading reads it back. The file is deleted afterwards
            // so that later tests start without it.
            IsoUtil.SaveGroups();
            var loaded = IsoUtil.LoadGroups();
            Assert.Equal("Family", loaded.Single().Name);
            Assert.Equal((1, 1), (loaded[0].Email_Num, loaded[0].Phone_Num));
            Assert.Equal("555", loaded[0].Peoples.Single().Phone);
            IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("Groups.dat");
        }

        [Fact]
        public void ConvertersHideZeroAndEmpty()
        {
            var ints = new IntToVisibilityConverter();
            var strings = new StringToVisibilityConverter();
            Assert.Equal(Visibility.Visible, ints.Convert(1, null, null, null));
            Assert.Equal(Visibility.Collapsed, ints.Convert(0, null, null, null));
            Assert.Equal(Visibility.Visible, strings.Convert("a", null, null, null));
            Assert.Equal(Visibility.Collapsed, strings.Convert("", null, null, null));
            Assert.Equal(Visibility.Collapsed, strings.Convert(null, null, null, null));
        }

        /// <summary>
        /// Opens an Atom feed with the gd and gContact namespaces that the readers look for; each
        /// test appends its entries and the closing tag.
        /// </summary>
        const string Atom = "<feed xmlns='http://www.w3.org/2005/Atom' xmlns:gd='http://schemas.google.com/g/2005' xmlns:gContact='http://schemas.google.com/contact/2008'>";

        [Fact]
        public void FeedReadersReadGroupsAndContacts()
        {
            // The "System Group: " prefix is stripped from the title, and the entry with an empty
            // title is dropped, which leaves two groups.
            var groups = GoogleApi.GoogleApi.GetAllGroups(Atom + "<entry><id>g1</id><title>System Group: Friends</title></entry><entry><id>g2</id><title>Club</title></entry><entry><id>g3</id><title></title></entry></feed>");
            Assert.Equal("Friends", groups["g1"]);
            Assert.Equal("Club", groups["g2"]);
            Assert.Equal(2, groups.Count);
            // Bob has no e-mail or phone and reads as empty strings. The entry with no title is
            // dropped.
            var feed = Atom + "<entry><title>Amy</title><gd:email address='amy@x.org'/><gd:phoneNumber>555</gd:phoneNumber><gContact:groupMembershipInfo href='g1'/></entry>"
                + "<entry><title>Bob</title></entry><entry><title></title></entry></feed>";
            var contacts = GoogleApi.GoogleApi.GetAllContacts(feed);
            Assert.Equal(new[] { ("Amy", "amy@x.org", "555"), ("Bob", "", "") }, contacts.Select(p => (p.Name, p.Email, p.Phone)));
            var byGroup = GoogleApi.GoogleApi.getGroupPeople(feed);
            Assert.Equal("Amy", byGroup["g1"].Single().Name);
            // A contact without any group membership is filed under the "none" key.
            Assert.Equal("Bob", byGroup["none"].Single().Name);
        }
    }
}
