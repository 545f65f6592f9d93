/*
 * Supports the trial edition with two helpers. buyfull asks whether to buy and, on OK, opens the
 * Marketplace details page. LoadTrial keeps a launch counter stored as an XML-serialized string in
 * Trial.dat.
 */
using PeopleGroup.ViewMode;
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace PeopleGroup.Util
{
    /// <summary>
    /// 初始版本的部分功能限制, 并有广告, 购买功能
    /// </summary>
    public class TrialUtil
    {
        /// <summary>
		/// 购买功能
		/// </summary>
		public static void buyfull()
		{
            // Only OK opens the task; Cancel or dismissing the box does nothing.
            var mr = MessageBox.Show("The full version doesn’t contain any advertising, do you want to buy it immediately?", "Buy full version", MessageBoxButton.OKCancel);
			if (mr == MessageBoxResult.OK)
			{
				var mdt = new Microsoft.Phone.Tasks.MarketplaceDetailTask();
				mdt.Show();
			}
		}


        /// <summary>
        /// Each call reads the stored count, adds one, writes it back and returns it, so two calls
        /// in one launch count as two starts.
        /// </summary>
        public static int LoadTrial()
        {
            var fileName = "Trial.dat";
            int StartCount = 1;
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())                
            {
                if (iso.FileExists(fileName))
                {
                    using (IsolatedStorageFileStream iss = iso.OpenFile(fileName,  System.IO.FileMode.OpenOrCreate))                        
                    {
                        var serializer = new XmlSerializer(typeof(String));
                        var obj = serializer.Deserialize(iss);
                        if (obj != null && obj is String)
                        {
                            // A stored "3" returns 4 and rewrites the file as "4". A file with no
                            // stored string keeps StartCount at 1.
                            StartCount = (int.Parse((obj as String))) + 1;
                        }
                    }
                }
                else
                {
                    StartCount = 1;
                }
                // The read stream is already closed by its using block, so CreateFile can
                // overwrite the same file. The first call writes "1".
                using (IsolatedStorageFileStream iss = iso.CreateFile(fileName))                    
                {
                    var serializer = new XmlSerializer(typeof(String));
                    serializer.Serialize(iss,StartCount.ToString());
                }
            }
            return StartCount;
        }
    }
}
