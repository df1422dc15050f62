/*
 * Opens HKLM and HKCU subkeys after first demanding registry permission, and turns any failure
 * into an error dialog plus a null result, so callers only need a null check. Each SafeOpen method
 * demands access, optionally creates the key when writing, then opens it. The returned key belongs
 * to the caller, who must close it. RegistryException carries the caught exception into the
 * dialog.
 */
using System;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Windows.Forms;

namespace installhelper
{
	/// <summary>
	/// Wraps a caught exception under a readable message; since every caller passes the caught
	/// exception, the dialog reports its Source and StackTrace.
	/// </summary>
	internal class RegistryException:Exception
	{
		private Exception inner;
		public RegistryException(Exception innerException, string message) : 
			base(message)
		{
			inner = innerException;
		}
		public override string Source 
		{
			get 
			{
				return inner.Source;
			}
		}
		public override string StackTrace 
		{
			get 
			{
				return inner.StackTrace;
			}
		}

	}

	internal class RegistryUtils
	{
		internal enum KeyRoot{
			HKLM,
			HKCU //use for set/delete some parameters that are for certain user only
		}

		/// <summary>
		/// Write access asks for Read, Write and Create together, and read access for Read only. A
		/// denied demand throws; that exception is shown in a dialog and reported as false instead
		/// of being passed on.
		/// </summary>
		internal static bool  HKLMRegistryPermissionDemand(string keyName, bool write)
		{
			RegistryPermissionAccess rpa;
			try
			{
				rpa = write?RegistryPermissionAccess.Write|RegistryPermissionAccess.Read|RegistryPermissionAccess.Create:
					RegistryPermissionAccess.Read;
				new RegistryPermission(rpa, @"HKEY_LOCAL_MACHINE\"+keyName+@"\.").Demand();
				return true;
			}
			catch(Exception exc)
			{
				ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
					"Exception occured on trying to demand RegistryPermissionAccess to HKLM\\{0}.\r\n Please grant this permission on {1} to the application", 
					keyName, write? "Read|Write|Create":"Read")));
				ed.ShowDialog();
				return false;
			}
		}

		/// <summary>
		/// Defaults createKey to true, so a write open creates a missing key.
		/// </summary>
		internal static RegistryKey SafeOpenHKLMSubKey(string keyName, bool write)
		{
			return SafeOpenHKLMSubKey(keyName, write, true);
		}

		/// <summary>
		/// With write and createKey, the key is created first and that handle closed at once, so
		/// the OpenSubKey below finds it. With createKey false, or for read access, a missing key
		/// gives null, which RegisterPathInIDES uses as an existence test.
		/// </summary>
		internal static RegistryKey SafeOpenHKLMSubKey(string keyName, bool write, bool createKey)
			//			createKey - create if not found key is performed only for write access, for read this parameter is ignored!
		{
			if(HKLMRegistryPermissionDemand(keyName, write))
			{
				try
				{
					RegistryKey hklmKey = null;

					if(write)
					{
						if(createKey)
						{
							try
							{
								hklmKey = Registry.LocalMachine.CreateSubKey(keyName);
								if( hklmKey != null)
									hklmKey.Close();
							}
							catch(Exception exc)
							{
								ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
									"Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", 
									keyName, write? "Read|Write|Create":"Read")));
								ed.ShowDialog();
								return null;
							}
						}
					}

					// The key is writable only when write is true; a read-only key cannot be used
					// to set or delete values.
					hklmKey = Registry.LocalMachine.OpenSubKey(keyName, write);

					return hklmKey;
				}
				catch(Exception exc)
				{
					ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
						"Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", 
						keyName, write? "Read|Write|Create":"Read")));
					ed.ShowDialog();
					return null;
				}
			}
			else
				return null;
		}

		/// <summary>
		/// Mirrors the HKLM demand for a per-user key name, with the same access sets and the same
		/// dialog-and-false result on denial.
		/// </summary>
		internal static bool  HKCURegistryPermissionDemand(string keyName, bool write)
		{
			RegistryPermissionAccess rpa;
			try
			{
				rpa = write? RegistryPermissionAccess.Write|RegistryPermissionAccess.Read|RegistryPermissionAccess.Create:
					RegistryPermissionAccess.Read;
				new RegistryPermission(rpa, @"HKEY_USERS\"+keyName+@"\.").Demand();
				return true;
			}
			catch(Exception exc)
			{
				ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
					"Exception occured on trying to demand RegistryPermissionAccess to HKLM\\{0}.\r\n Please grant this permission on {1} to the application", 
					keyName, write? "Read|Write|Create":"Read")));
				ed.ShowDialog();
				return false;
			}
		}

		/// <summary>
		/// Follows the same steps as SafeOpenHKLMSubKey against the current user hive: an optional
		/// create when writing, then the open; any error gives a dialog and null.
		/// </summary>
		internal static RegistryKey SafeOpenHKCUSubKey(string keyName, bool write, bool createKey)
			//			createKey - create if not found key is performed only for write access, for read this parameter is ignored!
		{
			if(HKCURegistryPermissionDemand(keyName, write))
			{
				try
				{
					RegistryKey hkcuKey = null;

					if(write)
					{
						if(createKey)
						{
							try
							{
								hkcuKey = Registry.CurrentUser.CreateSubKey(keyName);
								if( hkcuKey != null)
									hkcuKey.Close();
							}
							catch(Exception exc)
							{
								ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
									"Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", 
									keyName, write? "Read|Write|Create":"Read")));
								ed.ShowDialog();
								return null;
							}
						}
					}

					hkcuKey = Registry.CurrentUser.OpenSubKey(keyName, write);

					return hkcuKey;
				}
				catch(Exception exc)
				{
					ThreadExceptionDialog ed = new ThreadExceptionDialog(new RegistryException(exc, String.Format(
						"Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", 
						keyName, write? "Read|Write|Create":"Read")));
					ed.ShowDialog();
					return null;
				}
			}
			else
				return null;
		}
		/// <summary>
		/// Defaults createKey to true, like the HKLM overload.
		/// </summary>
		internal static RegistryKey SafeOpenHKCUSubKey(string keyName, bool write)
		{
			return SafeOpenHKCUSubKey(keyName, write, true);
		}

	}
}
