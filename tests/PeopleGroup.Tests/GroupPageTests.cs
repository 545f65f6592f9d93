using System.Linq;
using Microsoft.Phone;
using PeopleGroup.Model;
using PeopleGroup.ViewMode;
using Xunit;

namespace PeopleGroup.Tests
{
    /// <summary>A group's page and the member page, through the pages on the stand-in phone.</summary>
    public class GroupPageTests
    {
        readonly GroupViewMode gvm = GroupViewMode.CreateInstance();

        public GroupPageTests()
        {
            Phone.Start();
            // Zed has no e-mail and Amy has no phone, so the e-mail and phone counts start at 2
            // each.
            gvm.addPeople("Family", new People { Name = "Zed", Email = "", Phone = "555" });
            gvm.addPeople("Family", new People { Name = "Amy", Email = "amy@x.org", Phone = "" });
            gvm.addPeople("Family", new People { Name = "Bob", Email = "bob@x.org", Phone = "666" });
            Phone.Tap("Button: Family");
        }

        /// <summary>The name button that follows each row's checkbox.</summary>
        static string[] Members => Phone.Screen.Zip(Phone.Screen.Skip(1)).Where(p => p.First.StartsWith("CheckBox")).Select(p => p.Second).ToArray();

        [Fact]
        public void OpenShowsTheTitleAndMembersAToZ()
        {
            Assert.Contains("TextBlock PageTitle: Family Group", Phone.Screen);
            // The rows come out A to Z although they were added as Zed, Amy, Bob.
            Assert.Equal(new[] { "Button: Amy", "Button: Bob", "Button: Zed" }, Members);
        }

        [Fact]
        public void AddMemberChecksTheNameKeepsOrderAndRaisesCounts()
        {
            Phone.Tap("app bar edit");
            Assert.Contains("TextBlock PageTitle: Add People", Phone.Screen);
            // Saving with an empty name first triggers the empty-name message; "Amy" then triggers
            // the duplicate message.
            Phone.Tap("app bar save");
            Phone.Type("TextBox PeopleName", "Amy");
            Phone.Tap("app bar save");
            Assert.Contains("People Name Don't is Empty!", Phone.Output.ToString());
            Assert.Contains("can't be repeated in the same group", Phone.Output.ToString());
            Phone.Type("TextBox PeopleName", "Cat");
            Phone.Type("TextBox phoneText", "777");
            Phone.Tap("app bar save");
            Assert.Equal(new[] { "Amy", "Bob", "Cat", "Zed" }, gvm.getGroup("Family").Peoples.Select(p => p.Name));
            Assert.Equal("GroupView", Phone.Page);
            Phone.Tap("app bar home");
            // Zed, Bob and Cat have phone numbers, so the count rises from 2 to 3.
            Assert.Contains("TextBlock Phone_Num: 3", Phone.Screen);
        }

        [Fact]
        public void EditMemberRenamesWithChecksAndUsesTheChoosers()
        {
            Phone.Tap("Button: Zed");
            // Only the title and the name box contain "Zed" on the edit page.
            Assert.Equal(new[] { "TextBlock PageTitle: Edit Zed", "TextBox PeopleName: Zed" }, Phone.Screen.Where(l => l.Contains("Zed")));
            Phone.Type("TextBox PeopleName", "Amy");
            Phone.Tap("app bar save");
            // Renaming to a name already in the group is refused with the same text used for
            // duplicate group names.
            Assert.Contains("Group Name Is ave", Phone.Output.ToString());
            // The queued answers feed the choosers: "999" is picked as the phone and the e-mail is
            // picked next. The empty answer then cancels the phone chooser, which leaves 999 in
            // place.
            Phone.Tap("Button: choose a phone number", "999");
            Phone.Tap("Button: choose an e-mail address", "zed@x.org");
            Phone.Tap("Button: choose a phone number", "");
            Assert.Contains("TextBox phoneText: 999", Phone.Screen);
            // The phone is cleared so that Zak ends with an e-mail but no phone. The counts then
            // become e-mail 3 (Amy, Bob, Zak) and phone 1 (Bob).
            Phone.Type("TextBox phoneText", "");
            Phone.Type("TextBox PeopleName", "Zak");
            Phone.Tap("app bar save");
            Assert.Equal("GroupView", Phone.Page);
            Assert.Contains("Button: Zak", Phone.Screen);
            Assert.Equal(("zed@x.org", ""), gvm.getPeople("Family", "Zak") is People p ? (p.Email, p.Phone) : default);
            Phone.Tap("app bar home");
            Assert.Contains("TextBlock Email_Num: 3", Phone.Screen);
            Assert.Contains("TextBlock Phone_Num: 1", Phone.Screen);
        }

        [Fact]
        public void TickAllNoneAndDeleteTheTickedAfterOk()
        {
            Phone.Tap("app bar delete");
            Assert.Contains("Please select the contact person", Phone.Output.ToString());
            Phone.Tap("Button: All");
            Assert.Equal(3, Phone.Screen.Count(l => l == "CheckBox: [x]"));
            Phone.Tap("Button: None");
            Assert.Equal(3, Phone.Screen.Count(l => l == "CheckBox: [ ]"));
            // Rows are sorted, so indexes 0 and 2 are Amy and Zed.
            Phone.Tap("CheckBox", 0);
            Phone.Tap("CheckBox", 2);
            // Answering "cancel" to the confirmation leaves all three members in place.
            Phone.Tap("app bar delete", "cancel");
            Assert.Equal(3, gvm.getGroup("Family").Peoples.Count);
            Phone.Tap("app bar delete", "ok");
            Assert.Equal(new[] { "Bob" }, gvm.getGroup("Family").Peoples.Select(p => p.Name));
            // Bob, the only member left, has both an e-mail and a phone.
            Assert.Equal((1, 1), (gvm.getGroup("Family").Email_Num, gvm.getGroup("Family").Phone_Num));
            Assert.Single(Phone.Screen, l => l.StartsWith("CheckBox"));
        }

        [Fact]
        public void CopyTheTickedIntoTheChosenGroupSkippingNamesThere()
        {
            gvm.addPeople("Works", new People { Name = "Bob", Email = "", Phone = "" });
            Phone.Tap("Button: All");
            // The empty answer cancels the group chooser, so Works keeps only its own Bob.
            Phone.Tap("app bar copy", "");
            Assert.Single(gvm.getGroup("Works").Peoples);
            Phone.Tap("app bar copy", "2");
            // The chooser lists only the other groups, so answer "2" picks Works.
            Assert.Contains("Please Select a Group\n  1. Friends\n  2. Works", Phone.Output.ToString().Replace("\r", ""));
            Assert.Contains("MessageBox: copy contacts successfully", Phone.Output.ToString());
            Assert.Equal(new[] { "Amy", "Bob", "Zed" }, gvm.getGroup("Works").Peoples.Select(p => p.Name));
            // The Bob already in Works is kept as he was, with an empty phone, rather than being
            // replaced by Family's Bob.
            Assert.Equal("", gvm.getGroup("Works").Peoples[1].Phone);
            Assert.Equal((1, 1), (gvm.getGroup("Works").Email_Num, gvm.getGroup("Works").Phone_Num));
        }

        [Fact]
        public void SmsEmailTheTickedAndCallAMember()
        {
            Phone.Tap("Button: SMS");
            Assert.Contains("MessageBox: no phone number.", Phone.Output.ToString());
            // Ticking only Amy, who has no phone, gives the second "no phone number." message;
            // ticking Bob and Zed then sends 666;555; in row order.
            Phone.Tap("CheckBox", 0);
            Phone.Tap("Button: SMS");
            Phone.Tap("CheckBox", 1);
            Phone.Tap("CheckBox", 2);
            Phone.Tap("Button: SMS");
            Phone.Tap("Button: Email");
            Phone.Tap("Button: 666");
            var output = Phone.Output.ToString();
            // Splitting on the message gives one more piece than there are occurrences, so two
            // messages give three pieces.
            Assert.Equal(2, output.Split("no phone number.").Length - 1);
            Assert.Contains("SmsComposeTask To: 666;555;", output);
            Assert.Contains("EmailComposeTask To: amy@x.org;bob@x.org;", output);
            Assert.Contains("PhoneCallTask DisplayName: Bob, PhoneNumber: 666", output);
        }

        [Fact]
        public void SearchScrollsToTheExactName()
        {
            // "Bo" matches no name exactly, so the list does not scroll; "Bob" does, which brings
            // Bob to the top.
            Phone.Type("AutoCompleteBox SearchAutoBox", "Bo");
            Assert.Equal("Button: Amy", Members[0]);
            Phone.Type("AutoCompleteBox SearchAutoBox", "Bob");
            Assert.Equal("Button: Bob", Members[0]);
        }
    }
}
