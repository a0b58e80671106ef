/*
 * Checks a release server for a newer version of the application and supplies helpers to download
 * and hash files. CheckForNewGcsVersion reads the local release list and downloads the remote list
 * for the same product type into a temp folder. It then compares the two and keeps both lists and
 * the temp path in static fields. ReleaseFile packs four-part version strings into one 64-bit
 * number and unpacks them again.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Net.Mail;
using System.Security.Cryptography;
namespace UAV
{
    public class ReleaseFile
    {

        public ReleaseFile() { }
        public ReleaseFile(string fileName, UInt64 realeaseVersion, string releaseDate, int fileSize)
        {
            FileName = fileName;
            ReleaseVersion = realeaseVersion;
            ReleaseDate = releaseDate;
            FileSize = fileSize;
        }
        public string FileName { get; set; }
        public UInt64 ReleaseVersion { get; set; }
        public string ReleaseDate { get; set; }
        public int FileSize { get; set; }
        //--------------------------------
        public static string ConvertVersionIntToString(UInt64 version)
        {

            // The layout is 8 bits major, 8 bits minor, 16 bits build and 32 bits for the last
            // part, which is printed with at least six digits. Example: (1<<56)+(2<<48)+(3<<32)+45
            // prints "1.2.3.000045".
            return (((version & 0xFF00_0000_0000_0000) >> 56).ToString() + "." +
                                           ((version & 0x00FF_0000_0000_0000) >> 48).ToString() + "." +
                                           ((version & 0x0000_FFFF_0000_0000) >> 32).ToString() + "." +
                                           ((version & 0x0000_0000_FFFF_FFFF)).ToString("000000"));
        }
        public static UInt64 ConvertVersionStringToInt(string version)
        {
            string[] version_items = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            UInt64 version_int = 0;
            if (version_items.Length == 4)
            {
                version_int = (UInt64.Parse(version_items[0]) << 56) + (UInt64.Parse(version_items[1]) << 48) + (UInt64.Parse(version_items[2]) << 32) + UInt64.Parse(version_items[3]);
            }
            else
            {
                System.Windows.MessageBox.Show("版本格式转换出错");
            }

            return version_int;
        }
    }
    class UpdateHelper
    {
        /// <summary>
        /// Reads the "ReleaseServer" app setting and falls back to a built-in address when it is
        /// absent. The value must end in "/" because paths are appended to it directly.
        /// </summary>
        static string SERVER => System.Configuration.ConfigurationManager.AppSettings["ReleaseServer"] ?? "http://203.0.113.10:8080/";
        static string UPDATE_PATH => SERVER + "download/";

        public const string UPDATER_EXE_NAME = "AutoUpdate.exe";

        public const string ReleaseConfigFileName = "UAVReleaseList.xml";

        static ReleaseList localRelease;

        static ReleaseList remoteRelease;

        static string tempPath;



        //----------主程序自动更新用到的函数---------------
        public static bool CheckForNewGcsVersion(out string version, out string discription, out string producttype)
        {
            string loacalReleaseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReleaseConfigFileName);

            // Without a local release list there is no product type to build the remote path from,
            // so no update is reported.
            if (!File.Exists(loacalReleaseFile))
            {
                version = discription = producttype = null;
                return false;
            }
            string s = Path.GetTempPath() + "UAV" + Path.DirectorySeparatorChar; //下载的配置文件存放路径

            tempPath = s;
            localRelease = new ReleaseList(loacalReleaseFile);

            // The trailing "/" is needed because DownloadFile joins folder and file name by plain
            // concatenation.
            var remote_update_path = UpdateHelper.UPDATE_PATH + localRelease.ProductType + "/";
            try
            {
                UpdateHelper.DownloadFile(tempPath, remote_update_path, ReleaseConfigFileName);
            }
            catch (Exception)
            {
                // Any download failure removes the temp folder and reports no update with null
                // outputs.
                UpdateHelper.DeleteTempFolder(tempPath);
                version = discription = producttype = null;
                return false;
            }

            remoteRelease = new ReleaseList(tempPath + ReleaseConfigFileName);
            version = remoteRelease.ReleaseVersion;
            discription = remoteRelease.UpdateDescription;
            producttype = remoteRelease.ProductType;

            // This is the same path as loacalReleaseFile, so the local list is read again. If the
            // file vanished since the first check, an update is reported.
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReleaseConfigFileName);

            if (!File.Exists(configFile))
            {
                return true;
            }

            localRelease = new ReleaseList(configFile);

            // Reports an update only when the comparison of local against remote is negative.
            return localRelease.Compare(remoteRelease) < 0;

        }




        // 下载文件
        public static void DownloadFile(string localFolder, string remoteFolder, string fileName)
        {
            string uri = remoteFolder + fileName;

            // Both folders must end with a separator, since the parts are concatenated without
            // one.
            string localPath = localFolder + fileName;


            string dir = Path.GetDirectoryName(localPath);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            WebClient webClient = new WebClient();
            // A null Proxy sends the request directly; download errors surface as exceptions to
            // the caller.
            webClient.Proxy = null;
            webClient.DownloadFile(uri, localPath);
        }




        internal static void DeleteTempFolder(string folder)
        {
            try
            {
                // Deletes recursively; any failure, including a missing folder, is ignored.
                Directory.Delete(folder, true);
            }
            catch
            {

            }
        }
        /// <summary>
        /// 获取文件的MD5值
        /// </summary>
        /// <param name="fileName">文件路径及文件名</param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // FileMode.Open throws when the file does not exist, and the catch below wraps
                // that error.
                System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open);

                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

                byte[] retVal = md5.ComputeHash(file);

                file.Close();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving a
                    // 32-character string.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }


    }
}
