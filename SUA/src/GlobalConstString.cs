/*
 * Holds the shared string values: where the update descriptor is fetched from, two operation
 * labels, three device identifiers, user-facing error messages and a backup folder path. Every
 * member except the backup path is a compile-time constant.
 */
using System;

namespace SUA
{
	internal class GlobalConstString
	{
		public const string updateUrl = "https://updates.example/update/Update.xml";
		public const string TYPE_UPDATE = "Update";
		public const string TYPE_REPAIR = "Repair";
		public const string DEVICE_PRE_PAID = "F019";
		public const string DEVICE_POST_PAY = "F119";
		public const string DEVICE_N20 = "N20";
		/// <summary>
		/// Each message from here down is a complete sentence meant for display as-is, with no
		/// format placeholders, so no values can be inserted into it.
		/// </summary>
		public const string ERROR_UPDATE_MESSAGE_ILLEGAL_SOFTWARE_VERSION = "Sorry, we weren't able to update your device, because the software version of your feature phone is illegal!";
		public const string ERROR_UPDATE_MESSAGE_EMAIL = "Sorry, we weren't able to update your device. You can try again or contact Northwind Customer Service at support@vendor.example.";
		public const string ERROR_REPAIR_MESSAGE_EMAIL = "Sorry, we weren't able to repair your device. You can try again or contact Northwind Customer Service at support@vendor.example.";
		public const string REPAIR_FAIL_WRONG_SOFTWARE_PATH = "Sorry, we weren't able to repair your device, because the software path is invalid. You can try again or contact Northwind Customer Service at support@vendor.example.";
		public const string ERROR_MESSAGE_REMOTE_FILE_NOT_EXIST = "Remote file does not exist. Please contact Northwind Customer Service at support@vendor.example.";
		public const string ERROR_MESSAGE_SUA_UPDATE_FAILED = "Fabrikam Software Upgrade Assistant update failed.";
		public const string ERROR_MESSAGE_ALREADY_DOWNLOAD = "Local file length has been greater than or equal to the length of the remote file, you have already download the file, please delete the compressed package and try again!";
		public const string ERROR_MESSAGE_UPDATE_GET_VERSION_FAILED = "Sorry, we weren't able to Update your device. We attempt to get your device software version failed, please make sure your device is power on and you can try again!";
		public const string ERROR_MESSAGE_DRIVER_INSTALL_FAILED = "Driver install failed, you can try to rerun Fabrikam Software Upgrade Assistant tool!";
		/// <summary>
		/// Unlike the others, this is a writable static field. It is built from the process's
		/// current directory when the class's static fields initialize, so a later directory change
		/// doesn't move it. The trailing backslash lets a file name be appended directly, e.g.
		/// "C:\App" gives "C:\App\BackUp\".
		/// </summary>
		public static string BACK_UP_DIR = Environment.CurrentDirectory + "\\BackUp\\";
	}
}
