/*
 * Reads hardware identifiers and stores client registrations. GetDiskID reads a disk serial
 * through the native DiskID32 export, and GetDiskNumber reads a PNPDeviceID through WMI.
 * HashString turns text into a Base64 SHA-1 digest. RegisterClient and VerifyClient share the
 * ClientInfo table through DataAccess commands: registration writes a row whose Enabled flag comes
 * from the AutoPostClient option, and verification counts enabled rows for a client.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Management;
using Dorvitec.DB;
namespace Dorvitec.Commons
{
    public class Utils
    {
        /// <summary>
        /// 获取硬盘ID    
        /// </summary>
        /// <param name="DiskModel">硬件型号字节</param>
        /// <param name="DiskID">硬件ID字节</param>
        /// <returns>返回的值为0表示函数执行成功 </returns>
        [DllImport("DiskID32.dll", EntryPoint = "DiskID32")]
        //硬件型号,存储id字节
        public static extern long DiskID32
            (
            ref Byte DiskModel,
            ref Byte DiskID
            ) ;

        //返回硬盘的序列号
        public static string GetDiskID()
        {
            //定义型号和ID串变量
            Byte[] DiskModel = new Byte[31];
            Byte[] DiskID = new Byte[31];

            string strDiskID = "";

            // Passing the first element by reference hands the native function the start of each
            // 31-byte buffer. Any return value other than 1 is taken as success here.
            if (DiskID32(ref DiskModel[0], ref DiskID[0]) != 1)
            {
                for (int i = 0; i < DiskID.Length; i++)
                {
                    // Zero bytes are skipped wherever they occur, not only at the end. Each
                    // remaining byte becomes one char by its numeric value, so the model buffer is
                    // never read.
                    if (DiskID[i] != 0)
                    {
                        strDiskID = strDiskID + System.Convert.ToChar(DiskID[i]);
                    }
                }

                // Trim removes the space padding left around the serial in the fixed-size buffer.
                strDiskID = strDiskID.Trim();
            }
            else
            {
                Console.WriteLine("获取硬盘序列号出错");
            }
            return strDiskID;
        }

        //返回硬盘序列号2
        public static string GetDiskNumber()
        {
            string strDiskID = GetDiskID();
            string strDiskNumber = "";
            ManagementClass diskDriveClass = new ManagementClass("Win32_DiskDrive");

            ManagementObjectCollection drives = diskDriveClass.GetInstances();
            // Each drive overwrites the previous value, so the PNPDeviceID of the last enumerated
            // drive is returned, or an empty string when WMI reports no drives.
            foreach (ManagementObject drive in drives)
            {
                strDiskNumber = (string)drive.Properties["PNPDeviceID"].Value;
            }

            return strDiskNumber;
        }


        public static string HashString(string textToHash)
        {
            SHA1CryptoServiceProvider cryptoService =
                    new SHA1CryptoServiceProvider();

            // UTF-8 bytes make the digest depend on the exact text; a null argument makes GetBytes
            // throw.
            Byte[] key = Encoding.UTF8.GetBytes(textToHash);

            //Hash that novel sha1 value here:
            Byte[] hash = cryptoService.ComputeHash(key);

            cryptoService.Clear();

            // SHA-1 gives 20 bytes, which Base64 encodes as 28 characters ending in one '='.
            return System.Convert.ToBase64String(hash);
        }


        public static void RegisterClient(string appID, string clientID, string clientName, string computerName, string description)
        {
            bool enabledImmediately = false;
            DataAccess dal = new DataAccess();
            // A missing or DBNull scalar converts to 0, which leaves new registrations disabled.
            enabledImmediately = Convert.ConvertToInt(dal.ExecuteScalar("SELECT COUNT(0) FROM Options WHERE Name='AutoPostClient' AND DATA='1'")) >= 1;

            StringBuilder SQL = new StringBuilder();
            // A row that is already enabled for this AppID and ClientID is left untouched.
            // Otherwise any disabled row is deleted and a fresh one is inserted, so repeated calls
            // keep at most one row per pair.
            SQL.AppendLine("IF NOT EXISTS(SELECT * FROM ClientInfo WHERE AppID=@AppID AND ClientID=@ClientID AND Enabled=1)");
            SQL.AppendLine("BEGIN");
            SQL.AppendLine("     DELETE FROM ClientInfo WHERE AppID=@AppID AND ClientID=@ClientID");
            SQL.AppendLine("     INSERT INTO ClientInfo (AppID,ClientID,ClientName,Description,ComputerName,Enabled)");
            SQL.AppendLine("         VALUES(@AppID,@ClientID,@ClientName,@Description,@ComputerName,@Enabled)");
            SQL.AppendLine("END");


            DataAccess.CommandStruct command = new DataAccess.CommandStruct();
            command.CommandText = SQL.ToString();
            command.CommandType = System.Data.CommandType.Text;
            command.Parameters = new System.Data.IDataParameter[6];

            command.Parameters[0] = dal.AddParameter("@AppID", DataAccess.DataType.Varchar);
            command.Parameters[0].Value = appID;

            command.Parameters[1] = dal.AddParameter("@ClientID", DataAccess.DataType.Varchar);
            command.Parameters[1].Value = clientID;


            command.Parameters[2] = dal.AddParameter("@ClientName", DataAccess.DataType.Varchar);
            command.Parameters[2].Value = clientName;


            command.Parameters[3] = dal.AddParameter("@ComputerName", DataAccess.DataType.Varchar);
            command.Parameters[3].Value = computerName;


            command.Parameters[4] = dal.AddParameter("@Description", DataAccess.DataType.Varchar);
            command.Parameters[4].Value = description;

            command.Parameters[5] = dal.AddParameter("@Enabled", DataAccess.DataType.Bool);
            // The flag is passed as 1 or 0 rather than as a bool.
            command.Parameters[5].Value = enabledImmediately ? 1 : 0;

            dal.ExecuteNonQuery(command);
        }


        public static bool VerifyClient(string clientID)
        {
            StringBuilder SQL = new StringBuilder();
            // Only ClientID is matched, so an enabled row under any AppID verifies the client.
            SQL.AppendLine("SELECT COUNT(0) FROM ClientInfo WHERE ClientID=@ClientID AND Enabled=1");

            DataAccess dal = new DataAccess();
            DataAccess.CommandStruct commandStruct = new DataAccess.CommandStruct();
            commandStruct.CommandText = SQL.ToString();
            commandStruct.CommandType = System.Data.CommandType.Text;
            commandStruct.Parameters = new System.Data.IDataParameter[1];
            commandStruct.Parameters[0] = dal.AddParameter("@ClientID", DataAccess.DataType.Varchar);
            commandStruct.Parameters[0].Value = clientID;

            // The cast expects the scalar to come back as a boxed int, which COUNT yields; one or
            // more enabled rows gives true.
            return ((int)dal.ExecuteScalar(commandStruct) >= 1);
        }
    }
}
