/*
 * Keeps the application's one shared list of contact groups and every edit made to it.
 * CreateInstance hands out a single object, and GetGroups or LoadIsoGroup must run first, because
 * every lookup and edit other than GetGroupString walks GroupList, which stays null until a load.
 * Groups come from isolated storage when Groups.dat exists; otherwise three empty groups are
 * seeded. Adding members keeps each group's people sorted by name and raises the group's email and
 * phone counts, which UpdatePeople then adjusts as fields are filled or cleared. Interactive
 * methods report rejected input through message boxes rather than exceptions.
 */
using System.Collections.ObjectModel;
using PeopleGroup.Model;
using System.Windows;
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using PeopleGroup.Util;
using System.Collections.Generic;

namespace PeopleGroup.ViewMode
{
    public class GroupViewMode
    {
        public string unid = "YOUR_AD_UNIT_ID";
        public string appid = "YOUR_APP_ID";

        /// <summary>
        /// Marked volatile so that a thread seeing a non-null _instance in CreateInstance also sees
        /// the fully constructed object.
        /// </summary>
        private static volatile GroupViewMode _instance = null;

        private static readonly object lockHelper = new object();

        /// <summary>
        /// Private so that CreateInstance is the only way to obtain an instance.
        /// </summary>
        private GroupViewMode ()
        {
        }

        public static GroupViewMode CreateInstance()
        {
            // The outer null check skips the lock once the instance exists; the inner check, made
            // under the lock, stops two threads that both passed the outer check from each
            // creating an object.
            if ( _instance == null )
            {
                lock (lockHelper)
                {
                    if ( _instance == null )
                    {
                        _instance = new GroupViewMode();
 
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Null until GetGroups or LoadIsoGroup assigns it, and replaced with a new collection on
        /// each load, so references taken earlier keep pointing at the old collection.
        /// </summary>
        public ObservableCollection<Groups> GroupList { get; set; }

        // 获取分组信息
        public void GetGroups()
        {
            // 加载本地分组
            LoadIsoGroup();
        }

        /// <summary>
        /// 读取group.dat
        /// </summary>
        public void LoadIsoGroup()
        {
            // The store is opened here only to test whether the file exists; reading the groups is
            // left to IsoUtil.LoadGroups.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("Groups.dat"))
                {
                    // 加载本地分组
                    GroupList = IsoUtil.LoadGroups();
                }
                else
                {
                    // 创建分组

                    // 初始化分组
                    GroupList = new ObservableCollection<Groups>();

                    // Nothing in this branch writes Groups.dat, so the same three empty groups are
                    // seeded again on every load until that file exists.
                    GroupList.Add(new Groups
                    {
                        Name = "Family",
                        Email_Num = 0,
                        Phone_Num = 0,
                        Peoples = new ObservableCollection<People>(),
                    });

                    GroupList.Add(new Groups
                    {
                        Name = "Friends",
                        Email_Num = 0,
                        Phone_Num = 0,
                        Peoples = new ObservableCollection<People>()
                    });

                    GroupList.Add(new Groups
                    {
                        Name = "Works",
                        Email_Num = 0,
                        Phone_Num=0,
                        Peoples = new ObservableCollection<People>()
                    });
                }
            }
        }

        // 添加分组
        public void addGroup(string name)
        {
            
             // name must not be null, or Length throws. The length limit is checked before
             // emptiness, and each rejection shows a message and leaves GroupList unchanged.
             if(name.Length > 20)
             {
                 MessageBox.Show("The name of the group is limited within 20 characters.");
                 return;
             }

            // Name不为空
            if (name.Length <= 0)
            {
                MessageBox.Show("Group Name Don't is Empty!");

                return;
            }

            // Names are compared with ==, which is ordinal and case-sensitive, so "Work" and
            // "work" can both exist.
            foreach (Groups group in GroupList)
            { 
                // 判断分组名称是否重复
                if (name == group.Name)
                {
                    MessageBox.Show("Group Name Is ave");

                    return;
                }
            }

            // 添加分组
            Groups groups = new Groups { Name = name, Email_Num = 0, Phone_Num = 0, Peoples = new ObservableCollection<People>() };

            // 添加分组
            GroupList.Add(groups);
        }

        // 添加分组
        public string addGoogleGroup(string name)
        {

            // Unlike addGroup, an overlong name is cut to its first 20 characters and empty or
            // duplicate names add nothing and show no message; a name that only matches after
            // truncation is treated as a duplicate. Returns the name the group stands under.
            if (name.Length > 20)
            {
                // Substring counts UTF-16 code units, so a character outside the Basic
                // Multilingual Plane uses two of the 20.
                name = name.Substring(0, 20);
            }

            foreach (Groups group in GroupList)
            {
                // 判断分组名称是否重复
                if (name == group.Name)
                {
                    return name;
                }
            }

            // 添加分组
            Groups groups = new Groups { Name = name, Email_Num = 0, Phone_Num = 0, Peoples = new ObservableCollection<People>() };

            // 添加分组
            GroupList.Add(groups);
            return name;
        }


        // 获取响应的一个分组
        public Groups getGroup(string groupName)
        {

            Groups groups = null;

            // There is no break, so if several groups share the name the last one is returned; the
            // result is null when none matches.
            foreach (Groups group in GroupList)
            { 
                if (groupName == group.Name)
                {
                    // 一个分组对象
                    groups = group;
                }
            }
            return groups;
        }


        // 获取分组中的某个好友信息
        public People getPeople(string groupName, string PeopleName)
        {

            // Null covers three cases alike: a blank argument, an unknown group, or no member with
            // that exact name. Otherwise the first matching member is returned.
            if (groupName == null || PeopleName == null || groupName == string.Empty || PeopleName == string.Empty)
            {
                return null;
            }

            Groups groups = getGroup(groupName);

            if(groups == null )
            { 
                return null; 
            }

            foreach (People people in groups.Peoples)
            {

                if(PeopleName == people.Name)
                {
                    return people;
                }
            }

            return null;
        }


        /// <summary>
        /// 给分组添加成员
        /// </summary>
        /// <param name="groupName">分组名称</param>
        public string addPeople(string groupName, People People)
        {
            // Results are strings: "False" (from false.ToString()) for a blank name or a duplicate
            // member, "group" when no group matches, and "True" on success.
            if (People == null || People.Name == null || People.Name == "")
            {
                MessageBox.Show("Name Don't is Empty!");
                return false.ToString();
            }

            Groups groups = null;
            foreach (Groups group in GroupList)
            { 
                if (groupName == group.Name)
                {
                    // 分组对象
                    groups = group;
                }
            }

            if (groups == null)
            {
                MessageBox.Show("The Group does not exist.");
                return "group" ;
            }

            // Member names must be unique within a group. The sort below depends on this, because
            // it re-adds every member whose name equals each sorted name.
            foreach (People people in groups.Peoples)
            { 
                if (People.Name == people.Name)
                {
                    MessageBox.Show("The name of the members can't be repeated in the same group.");
                    return false.ToString();
                }
            }
            groups.Peoples.Add(People);
            
            // 重排列, 按A-Z排序
            List<string> plist = new List<string>();
            // Snapshot of all members, including the new one, taken before Clear so that the
            // objects survive the rebuild.
            ObservableCollection<People> tempCollection = new ObservableCollection<People>();
            for (int i = 0; i < groups.Peoples.Count; i++)
            {
                plist.Add(groups.Peoples.ElementAt(i).Name);
                tempCollection.Add(groups.Peoples.ElementAt(i));
            }

            string[] stemp = plist.ToArray();
            // Array.Sort on strings uses the default culture-sensitive comparison. Example:
            // members Tom and Ann plus the new Bob give the names Tom, Ann, Bob, which sort to
            // Ann, Bob, Tom.
            Array.Sort(stemp);

            // clear
            groups.Peoples.Clear();


            // For each sorted name, the snapshot is scanned and the matching member is re-added,
            // so Peoples ends up in name order. This takes n times n comparisons and raises one
            // reset followed by n add notifications.
            for (int i = stemp.GetLowerBound(0); i <= stemp.GetUpperBound(0); i++)
            {
                for (int j = 0; j < tempCollection.Count; j++)
                {
                  if(stemp[i] == tempCollection.ElementAt(j).Name)
                  {
                    groups.Peoples.Add(tempCollection.ElementAt(j));
                  }
                }
            }

            // The counts rise only after the member has been stored. A value counts as present
            // when it is neither null nor empty, the same test UpdatePeople makes with
            // IsNullOrEmpty.
            if (People.Email != null && People.Email != string.Empty)
            {
                groups.Email_Num += 1;
            }

            if (People.Phone != null && People.Phone != string.Empty)
            {
                groups.Phone_Num += 1;
            }

            return true.ToString();
        }


        /// <summary>
        /// 获取组中成员的电话
        /// </summary>
        ///  <param name="groupName">组名</param>
        public string getGroupPhone(string groupName)
        {

            // 查找组
            Groups groups = getGroup(groupName);

            // The result is each non-blank phone followed by ';', for example "123;456;". It is
            // empty when the group is unknown or has no phones, and the values are appended
            // untrimmed.
            string sphone = "";

            if (groups != null && groups.Peoples != null && groups.Peoples.Count > 0)
            { 
                foreach(People people in groups.Peoples)
                {
                    if(people.Phone != null && people.Phone.Trim() != string.Empty)
                    {
                        // 加入号码集合中
                        sphone = sphone + people.Phone + ";";
                    }
                }
            }

            return sphone;
        }


        /// <summary>
        /// 获取组中成员的邮件
        /// </summary>
        /// <param name="groupName">组名</param>
        public string getGroupMail(string groupName)
        {

            // 查找组
            Groups groups = getGroup(groupName);

            string semail = "";

            if (groups != null && groups.Peoples != null && groups.Peoples.Count > 0)
            {
                foreach (People people in groups.Peoples)
                {
                    if (people.Email != null && people.Email.Trim() != string.Empty)
                    {
                        // 加入邮件集合中
                        semail = semail + people.Email + ";";
                    }
                }
            }

            return semail;
        }


        /// <summary>
        /// 修改(更新)分组中的某个成员的信息
        /// </summary>
        public bool UpdatePeople(string group_name,People people)
        {
            // Same lookup as getGroup, repeated here so that an unknown group can be reported with
            // a message box.
            Groups groups = null;
            foreach (Groups group in GroupList)
            {
                if (group_name == group.Name)
                {
                    // 分组对象
                    groups = group;
                }
            }

            if (groups == null)
            {
                MessageBox.Show("The Group does not exist.");
                
                return false;
            }

            People oldpeople = null;

            // The member is found by people.Name, so this method cannot rename anyone; the Name
            // assignment below writes back the same value. people must not be null.
            foreach (People p in groups.Peoples)
            {
                if (people.Name == p.Name)
                {
                    oldpeople = p;
                }
            }

            if (oldpeople == null)
            {
                MessageBox.Show("The User does not exist.");
                return false;
            }

            // 分组中邮件和电话的个数

            if (string.IsNullOrEmpty(oldpeople.Email) && !string.IsNullOrEmpty(people.Email))
            { 
                // 原来为空,现在不为空
                groups.Email_Num += 1;
            }
            else if (!string.IsNullOrEmpty(oldpeople.Email) && string.IsNullOrEmpty(people.Email))
            {
                // 原来不为空,现在为空
                groups.Email_Num -= 1;
            }

            // Each count changes only when a field moves between empty and non-empty. For example,
            // an empty old phone and a new "555" adds 1; "555" replaced by "" subtracts 1; "555"
            // replaced by "777" leaves the count unchanged.
            if (string.IsNullOrEmpty(oldpeople.Phone) && !string.IsNullOrEmpty(people.Phone))
            {
                // 原来为空,现在不为空
                groups.Phone_Num += 1;
            }

            if (!string.IsNullOrEmpty(oldpeople.Phone) && string.IsNullOrEmpty(people.Phone))
            {
                // 原来不为空,现在为空
                groups.Phone_Num -= 1;
            }

            // 更新
            oldpeople.Phone = people.Phone;
            // Fields are copied onto the stored object instead of replacing it. Any other group
            // holding the same instance therefore shows the new values, but only this group's
            // counts are adjusted, and Peoples is not re-sorted.
            oldpeople.Email = people.Email;
            oldpeople.Name = people.Name;

            return true;

        }

        /// <summary>
        /// get the grouplist strings except "groupName"
        /// </summary>
        /// <param name="groupName">group name</param>
        public List<string> GetGroupString(string groupName)
        {
            // A list is always returned, and it is empty when GroupList has not been loaded. For
            // example, with Family, Friends and Works and groupName "Friends", the result is
            // Family, Works.
            List<string> list = new List<string>();

            if (GroupList != null)
            {
                foreach (Groups group in GroupList)
                {
                    if (group.Name != groupName)
                    {
                        list.Add(group.Name);
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// 复制联系人到分组
        /// </summary>
        /// <param name="groupName">分组名称</param>
        /// <param name="peoples">要复制的联系人</param>
        public void CopyToGroup(string groupName, IEnumerable<People> peoples)
        {

            // 查找组
            Groups groups = getGroup(groupName);

            // Unlike addPeople, this method shows no messages: an unknown group, blank names and
            // names already in the group are skipped silently.
            if (groups == null)
            {
                return;
            }

            foreach (People people in peoples)
            {
                if (people != null && people.Name != null && people.Name != "")
                {
                    // 联系人是否存在
                    bool exists = false;

                    foreach (People p in groups.Peoples)
                    {
                        if (p.Name == people.Name)
                        {
                            exists = true;
                        }
                    }

                    if (!exists)
                    {
                        // The same People object is added rather than a copy, so it stays shared
                        // with the source collection. Each added member triggers a full re-sort,
                        // the same as in addPeople.
                        groups.Peoples.Add(people);

                        // 重排列, 按A-Z排序
                        List<string> plist = new List<string>();
                        ObservableCollection<People> tempCollection = new ObservableCollection<People>();
                        for (int i = 0; i < groups.Peoples.Count; i++)
                        {
                            plist.Add(groups.Peoples.ElementAt(i).Name);
                            tempCollection.Add(groups.Peoples.ElementAt(i));
                        }

                        string[] stemp = plist.ToArray();
                        Array.Sort(stemp);

                        // clear
                        groups.Peoples.Clear();

                        for (int i = stemp.GetLowerBound(0); i <= stemp.GetUpperBound(0); i++)
                        {
                            for (int j = 0; j < tempCollection.Count; j++)
                            {
                                if (stemp[i] == tempCollection.ElementAt(j).Name)
                                {
                                    groups.Peoples.Add(tempCollection.ElementAt(j));
                                }
                            }
                        }

                        // Counts rise once for each added member, using the same non-empty test as
                        // addPeople; skipped members change nothing.
                        if (people.Email != null && people.Email != string.Empty)
                        {
                            groups.Email_Num += 1;
                        }

                        if (people.Phone != null && people.Phone != string.Empty)
                        {
                            groups.Phone_Num += 1;
                        }

                    }

                }
            }
           
        }
        
    }
}
