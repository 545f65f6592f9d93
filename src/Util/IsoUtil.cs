/*
 * Saves the group list to the isolated-storage file Groups.dat as XML and reads it back.
 * SaveGroups writes the GroupList held by GroupViewMode.CreateInstance(). LoadGroups returns the
 * deserialized collection, or a fresh empty one when the file holds nothing.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using PeopleGroup.ViewMode;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using PeopleGroup.Model;

namespace PeopleGroup.Util
{
    public class IsoUtil
    {

        public static void SaveGroups()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())                
            {
                // CreateFile replaces any existing file, so each save overwrites the previous
                // contents completely rather than appending.
                using (IsolatedStorageFileStream iss = iso.CreateFile("Groups.dat"))                    
                {
                    GroupViewMode gvm = GroupViewMode.CreateInstance();
                    var serializer = new XmlSerializer(typeof(ObservableCollection<Groups>));
                    serializer.Serialize(iss, gvm.GroupList);
                    // The confirmation box appears only while a debugger is attached.
                    if (System.Diagnostics.Debugger.IsAttached)
						MessageBox.Show("Travel report saved successfully","Save Complete",MessageBoxButton.OK);
                }
            }
        }
        public static ObservableCollection<Groups> LoadGroups()
        {
            using(IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())                
            {
                // OpenOrCreate gives an empty file on first run; an empty file, like one that a
                // cut-short save leaves, reaches the empty-collection branch.
                using(IsolatedStorageFileStream iss = iso.OpenFile("Groups.dat", System.IO.FileMode.OpenOrCreate))                    
                {
                    var serializer = new XmlSerializer(typeof(ObservableCollection<Groups>));
                    // The length check keeps Deserialize away from an empty stream. Non-empty but
                    // malformed XML still makes Deserialize throw to the caller.
                    var obj = iss.Length > 0 ? serializer.Deserialize(iss) : null;
                    if (obj != null && obj is ObservableCollection<Groups>)
                    {
                        return obj as ObservableCollection<Groups>;
                    }
                    else
                    {
                        return new ObservableCollection<Groups>();
                    }
                }
            }
        }
    }
}
