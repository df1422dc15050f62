/*
 * Registers or unregisters a control library with design-time tools. Each command-line argument
 * selects one action. An action writes or removes assembly-folder entries under HKLM, adds a
 * toolbox item through the Visual Studio DTE automation object, copies files to the per-user
 * Visual Studio controls folder, or edits the component mapping lists under the Mapping keys.
 * Process handles the arguments in order. Each helper opens and closes its own registry keys or
 * DTE instance, so the only state the calls share is the static key paths and names. Most helpers
 * catch their own failures and show them in a message box or exception dialog. An exception that
 * escapes a helper reaches the single handler in Process and ends the argument loop.
 */
using System;
using System.Windows.Forms;

using System.Collections;

using System.Diagnostics;
using System.Reflection;
using System.Globalization;


using Microsoft.Win32;

using EnvDTE;

using System.ComponentModel.Design;
using System.IO;
using RegistryAccess;

namespace VsToolboxSetup
{
	public class ToolboxInstaller
	{	
		/// <summary>
		/// s_Vendor is used both as the toolbox tab name and as the vendor folder name under the
		/// per-user controls folder.
		/// </summary>
		private static string s_Vendor = "alvaTix.Net";
		/// <summary>
		/// s_Product names the registry entries written for the .NET 4 keys and appears in the
		/// running-process prompt.
		/// </summary>
		private static string s_Product = "FlyGrid.Net";
		/// <summary>
		/// s_General is the value name under a Mapping key whose data holds the list of quoted
		/// component entries.
		/// </summary>
		private static string s_General = "General";
		/// <summary>
		/// These AssemblyFolders paths are opened under HKLM. Each registered library gets a subkey
		/// whose default value is its folder.
		/// </summary>
		internal static string Vs71AssemblyFoldersKey = @"Software\Microsoft\VisualStudio\7.1\AssemblyFolders";
		internal static string Vs80AssemblyFoldersKey = @"Software\Microsoft\VisualStudio\8.0\AssemblyFolders";
		internal static string Vs90AssemblyFoldersKey = @"Software\Microsoft\VisualStudio\9.0\AssemblyFolders";
		internal static string Vs100AssemblyFoldersKey = @"Software\Microsoft\VisualStudio\10.0\AssemblyFolders";

		internal static string FrameworkAssemblyFoldersKey = @"Software\Microsoft\.NETFramework\AssemblyFolders";
		/// <summary>
		/// The two 2.0 AssemblyFoldersEx keys are always written and deleted as a pair, and so are
		/// the two 4.0 keys below.
		/// </summary>
		internal static string Framework20AssemblyFoldersExKey = @"Software\Microsoft\.NETFramework\v2.0.50215\AssemblyFoldersEx";

		internal static string Framework20SP2AssemblyFoldersExKey = @"Software\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx";
		internal static string Framework40AssemblyFoldersExKey = @"Software\Microsoft\.NETFramework\v4.0.30128\AssemblyFoldersEx";
        internal static string Framework40SP1AssemblyFoldersExKey = @"Software\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx";

		/// <summary>
		/// Each Mapping key holds one string value per map name, containing comma-separated quoted
		/// "&lt;assembly full name&gt;.&lt;type&gt;" entries.
		/// </summary>
		internal static string BorlandBds20MappingKey = @"Software\Borland\BDS\2.0\ToolForm\Mapping";
		internal static string BorlandBds30MappingKey=@"Software\Borland\BDS\3.0\ToolForm\Mapping";

		public ToolboxInstaller()
		{
		}

		/// <summary>
		/// STAThread gives the thread a single-threaded apartment, which the WinForms dialogs and
		/// the COM-based DTE automation used here expect.
		/// </summary>
		[STAThread] static void Main(string[] args) { Process(args); }

		/// <summary>
		/// Builds the version-specific ProgID, for example "7.1" gives "VisualStudio.DTE.7.1". A
		/// null or empty version uses the plain "VisualStudio.DTE". GetTypeFromProgID with
		/// throwOnError true throws when the ProgID is not registered, and the catch turns that
		/// into null. Every caller checks for null and calls Quit on the instance it gets back.
		/// </summary>
		private static DTE OpenDTE(string sVersion)
		{
			try
			{
				String strProgID = "VisualStudio.DTE";
				if(sVersion != null && sVersion != String.Empty)
				{
					strProgID += "."+sVersion;
				}
				Type type = Type.GetTypeFromProgID(strProgID ,true);
				if(type == null)
				{
					type = Type.GetTypeFromProgID("VisualStudio.DTE" ,true);
				}
				return Activator.CreateInstance(type) as DTE;
			}
			catch
			{
				return null;
			}
		}
	

		// + 'IM3','IM4','IM5','IM10'
		// + 'IB2','IB3'
		// + 'U'
		private static void Process(string[] args)
		{
			// With no arguments the program does nothing and exits.
			if(args.Length > 0)
			{
				string sExeDir, sProductDir, sNet40Dir, sAssemblyPath, sProductAssemblyPath;
				string[] arTypeNames;
				int i;
				try
				{
					// The DLL is expected next to this executable. sProductDir gets a trailing
					// backslash because it is stored as the folder value in the registry.
					sExeDir = Path.GetDirectoryName(Application.ExecutablePath);
					sProductDir = sExeDir;
					if(!sProductDir.EndsWith("\\"))
					{
						sProductDir += "\\";
					}
					// The IM10 action registers this ".Net 4.0" subfolder instead of the
					// executable's folder.
					sNet40Dir = Path.Combine(sProductDir, ".Net 4.0");
					if(!sNet40Dir.EndsWith("\\"))
					{
						sNet40Dir += "\\";
					}
					sAssemblyPath = Path.Combine(sExeDir, "JalveVex.FlyGrid.dll");
					sProductAssemblyPath = Path.Combine(sProductDir, "JalveVex.FlyGrid.dll");
					// These type names are appended to the assembly's full name to form the
					// entries in the Mapping lists.
					arTypeNames = new string[] { "JalveVex.Windows.Forms.FlyGrid", "JalveVex.Windows.Forms.Data.TreeCollection" };
					// Arguments are matched case-insensitively, unknown ones are skipped, and
					// several may be given together, for example "IM4 IB3" runs both actions in
					// that order.
					for(i = 0; i < args.Length; i++)
					{
						if(args[i].ToUpper() == "IM3")
						{
							// Registers the folder in the framework and VS 7.1 AssemblyFolders
							// keys, then starts a 7.1 DTE to add the DLL to the toolbox tab.
							CreateFrameworkAssemblyFolder("JalveVex.FlyGrid", sProductDir);
							WriteRegistryDefaultValue(Vs71AssemblyFoldersKey, "JalveVex.FlyGrid", sProductDir);
							AddToolboxItem(s_Vendor, sAssemblyPath, "7.1");
						}
						else if(args[i].ToUpper() == "IM4")
						{
							// Registers the folder in both 2.0 AssemblyFoldersEx keys and the 8.0
							// key. It then copies the listed files into the 2005 controls folder
							// instead of using AddToolboxItem.
							CreateFramework20AssemblyFolders("JalveVex.FlyGrid", sProductDir);
							WriteRegistryDefaultValue(Vs80AssemblyFoldersKey, "JalveVex.FlyGrid", sProductDir);
							string[] arFiles = new string[] { "JalveVex.FlyGrid.DLL", "JalveVex.FlyGrid.xml", "JalveVex.FlyGrid.Columns.DLL", "JalveVex.FlyGrid.Columns.xml", "JalveVex.FlyGrid.Design.dll", "JalveVex.FlyGrid.Styles.dll" };
							InstallVs2005Controls(arFiles, Path.GetDirectoryName(sProductAssemblyPath), s_Vendor, false);
						}
						else if(args[i].ToUpper() == "IM5")
						{
							CreateFramework20AssemblyFolders("JalveVex.FlyGrid", sProductDir);
							WriteRegistryDefaultValue(Vs90AssemblyFoldersKey, "JalveVex.FlyGrid", sProductDir);
							string[] arFiles = new string[] { "JalveVex.FlyGrid.DLL", "JalveVex.FlyGrid.xml", "JalveVex.FlyGrid.Columns.DLL", "JalveVex.FlyGrid.Columns.xml", "JalveVex.FlyGrid.Design.dll", "JalveVex.FlyGrid.Styles.dll" };
							InstallVs2008Controls(arFiles, Path.GetDirectoryName(sProductAssemblyPath), s_Vendor, false);
						}
						else if(args[i].ToUpper() == "IM10")
						{
							// Writes entries named by s_Product, each with a Toolbox subkey
							// holding the tab name, to both 4.0 keys. No files are copied and no
							// DTE is started.
							AddToolboxAssemblyFolder(Framework40SP1AssemblyFoldersExKey, s_Product, s_Vendor, sNet40Dir);
							AddToolboxAssemblyFolder(Framework40AssemblyFoldersExKey, s_Product, s_Vendor, sNet40Dir);
							WriteRegistryDefaultValue(Vs100AssemblyFoldersKey, s_Product, sNet40Dir);
						}
						else if(args[i].ToUpper() == "IB2")
						{
							// The same mapping is added under both HKLM and HKCU.
							AddBds20Mapping(s_General, sAssemblyPath, arTypeNames, RegistryHelper.AccessOption.enHiveLocalMachine);
							AddBds20Mapping(s_General, sAssemblyPath, arTypeNames, RegistryHelper.AccessOption.enHiveCurrentUser);
						}
						else if(args[i].ToUpper() == "IB3")
						{
							AddBds30Mapping(s_General, sAssemblyPath, arTypeNames, RegistryHelper.AccessOption.enHiveLocalMachine);
							AddBds30Mapping(s_General, sAssemblyPath, arTypeNames, RegistryHelper.AccessOption.enHiveCurrentUser);
						}
						else if(args[i].ToUpper() == "U")
						{
							// Clears registry entries and mappings first. The DTE-based toolbox
							// removal runs last and ignores its own errors.
							RemoveAssemblyFolders("JalveVex.FlyGrid");
							RemoveBds30Mapping(s_General, RegistryHelper.AccessOption.enHiveLocalMachine, sAssemblyPath, arTypeNames);
							RemoveBds20Mapping(s_General, RegistryHelper.AccessOption.enHiveLocalMachine, sAssemblyPath, arTypeNames);
							RemoveBds30Mapping(s_General, RegistryHelper.AccessOption.enHiveCurrentUser, sAssemblyPath, arTypeNames);
							RemoveBds20Mapping(s_General, RegistryHelper.AccessOption.enHiveCurrentUser, sAssemblyPath, arTypeNames);
							DeleteFrameworkAssemblyFolder("JalveVex.FlyGrid");
							DeleteFramework20AssemblyFolders("JalveVex.FlyGrid");
							DeleteRegistryEntry(Framework40SP1AssemblyFoldersExKey, s_Product);
							DeleteRegistryEntry(Framework40AssemblyFoldersExKey, s_Product);
							// Removes the named items from the toolbox, ignoring errors.
							RemoveToolboxItems(s_Vendor, new string[] { "FlyGrid", "TreeCollection" });
						}
					}
				}
				catch(Exception ex)
				{
					// Abort ends the application. Any other choice just returns, because the loop
					// has already been left by the exception.
					ThreadExceptionDialog dlgTh = new ThreadExceptionDialog(ex);
					if(dlgTh.ShowDialog() == DialogResult.Abort)
					{
						Application.Exit();
					}
				}
			}
		}

		// Copies the files from the source folder to the target folder,
		// asking the user to abort, retry or ignore on failure.
		private static void CopyFilesWithRetry(string pstrCaption, string[] pArFiles, string pstrSourceDir, string pstrTargetDir)
		{
			// For each file, Retry repeats the same copy through continue. Ignore falls through to
			// break and moves on to the next file. Abort returns and leaves the remaining files
			// uncopied. Existing targets are overwritten.
			string sSource, sTarget;
			DialogResult result;
			foreach(string sFile in pArFiles)
			{
				while(true)
				{
					sSource = Path.Combine(pstrSourceDir, sFile);
					sTarget = Path.Combine(pstrTargetDir, sFile);
					try
					{
						File.Copy(sSource, sTarget, true);
					}
					catch(Exception ex)
					{
						result = MessageBox.Show(string.Format("Exception occured on copy {0} to {1}:{2}\r\nStackTrace:\r\n{3}", sSource, sTarget, ex.Message, ex.StackTrace), pstrCaption, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
						if(result == DialogResult.Abort)
						{
							return;
						}
						if(result == DialogResult.Retry)
						{
							continue;
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Returns the first window whose Object implements IDesignerHost. It looks first among the
		/// windows of the main window's document, then among those of the active document, and
		/// returns null when neither has one.
		/// </summary>
		private static IDesignerHost GetDesignerHost(DTE oDTE)
		{
			IDesignerHost host;
			if(oDTE.MainWindow != null && oDTE.MainWindow.Document != null)
			{
				foreach(Window wnd in oDTE.MainWindow.Document.Windows)
				{
					host = wnd.Object as IDesignerHost;
					if(host != null)
					{
						return host;
					}
				}
			}
			if(oDTE.ActiveDocument != null)
			{
				foreach(Window wnd in oDTE.ActiveDocument.Windows)
				{
					host = wnd.Object as IDesignerHost;
					if(host != null)
					{
						return host;
					}
				}
			}
			return null;
		}

		private static void RunContentInstaller(string pstrContentFile)
		{
			// The installer path is built from the Common Program Files folder.
			string sInstaller = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Microsoft Shared\\MSEnv\\VSContentInstaller.exe");
			if(File.Exists(sInstaller))
			{
				System.Diagnostics.Process proc = new System.Diagnostics.Process();
				proc.StartInfo.FileName = sInstaller;
				string sDir = Path.GetDirectoryName(typeof(ToolboxInstaller).Assembly.Location);
				// The content file is resolved against the folder of this assembly, not the
				// current directory, and quoted so a path with spaces stays one argument.
				string sContent = Path.Combine(sDir, pstrContentFile);
				sContent = "\"" + sContent + "\"";
				proc.StartInfo.Arguments = sContent;
				proc.Start();
				// Blocks until the installer exits, so later steps see its result.
				proc.WaitForExit();
				return;
			}
			MessageBox.Show(string.Format("File {0} doesn't exists.", sInstaller));
		}

		internal static void AddToolboxItem(string sTabName, string sFile , string sVersion)
		{
			try
			{
				// A missing file is reported and no DTE is started.
				if(File.Exists(sFile))
				{
					DTE oDTE = OpenDTE(sVersion);
					if(oDTE != null)
					{
                        try
                        {
							// Makes the started IDE's main window visible before its toolbox is
							// used.
							oDTE.MainWindow.Visible = true;
							
							ToolBoxTabs tbtxTabs = ((ToolBox)oDTE.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object).ToolBoxTabs;
							ToolBoxTab tbxt = null;
							// find existing tab 'tabname' if any
							// otherwise create a new one
							int i = 0;
							bool bFound = false;
							// ToolBoxTabs is 1-based. The name comparison is exact and
							// case-sensitive, so "general" does not match "General".
							for(i = 1; i <= tbtxTabs.Count; i++) 
							{
								tbxt = tbtxTabs.Item(i);
								if(tbxt.Name.Equals(sTabName)) 
								{
									bFound = true;
									break;
								}
							}
							if(!bFound)
							{
								tbxt = tbtxTabs.Add(sTabName);
							}
							
							if(tbxt != null)
							{
								// Force refreshing of toolbox
								oDTE.ExecuteCommand("View.PropertiesWindow", "");
								tbxt.Activate();
								//  activate first item in tab and ...
								tbxt.ToolBoxItems.Item(1).Select();
								// ...and insert toolbox component before first item
								tbxt.ToolBoxItems.Add(sTabName, sFile , vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
								
								MessageBox.Show(sFile + " succesfully added to ToolBox.", "Add Control to VS.Net Toolbox[" + sVersion + "]", MessageBoxButtons.OK, MessageBoxIcon.Information);
							}
							// Quit closes the IDE instance OpenDTE started. On an exception it is
							// skipped, the finally only drops the reference, and the outer catch
							// shows the error.
							oDTE.Quit();
                        }
                        finally
                        {
                            oDTE = null;
                        }
					}
					else
					{
						MessageBox.Show("Couldn't create Visual Studio DTE object", "Adding to VS.Net Toolbox");
					}
				}
				else
				{
					MessageBox.Show("File doesn't exists: "+sFile, "Add Control to VS.Net Toolbox",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception occured:" +ex.Message + "\r\nStack Trace:\r\n" +ex.StackTrace, "Adding to VS.Net Toolbox");
			}
		}
		
		/// <summary>
		/// Tries removal in the 7.1 and 8.0 IDEs with errors suppressed, so a missing IDE version
		/// is silently skipped.
		/// </summary>
		internal static void RemoveToolboxItems(string pstrTabName, string[] pArrayCtrls)
		{
			RemoveToolboxItems(pstrTabName , pArrayCtrls , "7.1" , true);
			RemoveToolboxItems(pstrTabName , pArrayCtrls , "8.0" , true);
		}

		// Removes the named items from the toolbox tab and deletes the tab when it becomes empty.
		internal static void RemoveToolboxItems(string pstrTabName, string[] pArrayCtrls , string pstrVsVersion, bool pblnIgnoreErrors)
		{
			try
			{
				int iCount;
				// When pblnIgnoreErrors is true, both a failed DTE creation and any exception pass
				// without a message.
				DTE oDTE = OpenDTE(pstrVsVersion);
				if(oDTE != null)
				{
					ToolBoxTabs tbtxTabs = ((ToolBox)oDTE.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object).ToolBoxTabs;
					ToolBoxTab tbxt = null;
					
					// find existing tab 'tabname' if any
					for(iCount = 1; iCount <= tbtxTabs.Count; iCount++) 
					{
						tbxt = tbtxTabs.Item(iCount);
						if(tbxt.Name.Equals(pstrTabName)) 
						{
							// After a deletion, i is set to 0 so the loop restarts at the first
							// item, because the remaining items have shifted down. For example, in
							// [A, FlyGrid, B], deleting item 2 leaves [A, B], and the scan starts
							// again at item 1.
							for(int i = 1; i <= tbxt.ToolBoxItems.Count; i++)
							{
								EnvDTE.ToolBoxItem tbxi = tbxt.ToolBoxItems.Item(i);
								if(tbxi != null)
								{
									foreach(string sCtrl in pArrayCtrls)
									{
										if(tbxi.Name == sCtrl)
										{
											tbxi.Delete();
											i = 0;
											break;
										}
									}
								}
							}
							// The tab is removed only when no items remain in it.
							if(tbxt.ToolBoxItems.Count == 0)
							{
								tbxt.Delete();
							}
							// Only the first tab with the matching name is processed.
							break;
						}
					}
					oDTE.Quit();
				}
				else if(!pblnIgnoreErrors)
				{
					MessageBox.Show("Couldn't create Visual Studio DTE object", "Adding to VS.Net Toolbox");
				}
			}
			catch(Exception ex)
			{
				if(!pblnIgnoreErrors)
				{
					MessageBox.Show("Exception occured:" +ex.Message + "\r\nStack Trace:\r\n" +ex.StackTrace, "Removing From VS Toolbox");
				}
			}
		}
		
		internal static void RemoveAssemblyFolders(string pstrLibrary)
		{
			DeleteRegistrySubKey(Vs71AssemblyFoldersKey , pstrLibrary);
			DeleteRegistrySubKey(Vs80AssemblyFoldersKey , pstrLibrary);
		}

		/// <summary>
		/// DeleteSubKey with throwOnMissingSubKey false does nothing when the entry is absent. It
		/// throws when the entry has child subkeys, and that exception is shown in the dialog.
		/// </summary>
		internal static void DeleteRegistrySubKey(string pstrRegPath, string pstrLibrary)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine.
			RegistryKey kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, false);
			// A null key means the parent path could not be opened, and nothing is deleted or
			// reported.
			if(kKey != null)
			{
				try
				{
					kKey.DeleteSubKey(pstrLibrary, false);
				}
				catch(Exception ex)
				{
					ThreadExceptionDialog dlgTh2 = new ThreadExceptionDialog(new ForwardingException(ex, string.Format("Exception occured on trying to open HKLM\\{0}\\{1} subkey \r\n Please grant [{2}] permission to the application" , pstrRegPath , pstrLibrary , "Read")));
					dlgTh2.ShowDialog();
				}
				finally
				{
					if(kKey != null) kKey.Close();
				}
			}
		}

		internal static void DeleteFrameworkAssemblyFolder(string pstrLibrary)
		{
			// Removes the library's entry from the framework AssemblyFolders key, the counterpart
			// of CreateFrameworkAssemblyFolder.
			DeleteRegistrySubKey(FrameworkAssemblyFoldersKey , pstrLibrary);
		}

		internal static void DeleteFramework40AssemblyFolders(string pstrLibrary)
		{
			// Removes the entry from both 4.0 AssemblyFoldersEx keys, the counterpart of
			// CreateFramework40AssemblyFolders.
			DeleteRegistrySubKey(Framework40AssemblyFoldersExKey , pstrLibrary);
			DeleteRegistrySubKey(Framework40SP1AssemblyFoldersExKey , pstrLibrary);
		}

		internal static void CreateFramework40AssemblyFolders(string pstrLibrary, string pProductDir)
		{
			WriteRegistryDefaultValue(Framework40AssemblyFoldersExKey , pstrLibrary , pProductDir);
			WriteRegistryDefaultValue(Framework40SP1AssemblyFoldersExKey , pstrLibrary , pProductDir);
		}

		internal static void DeleteFramework20AssemblyFolders(string pstrLibrary)
		{
			DeleteRegistrySubKey(Framework20AssemblyFoldersExKey , pstrLibrary);
			DeleteRegistrySubKey(Framework20SP2AssemblyFoldersExKey , pstrLibrary);
		}

		internal static void CreateFramework20AssemblyFolders(string pstrLibrary, string pProductDir)
		{
			// Both 2.0 AssemblyFoldersEx keys get the same entry name and folder value.
			WriteRegistryDefaultValue(Framework20AssemblyFoldersExKey , pstrLibrary , pProductDir);
			WriteRegistryDefaultValue(Framework20SP2AssemblyFoldersExKey , pstrLibrary , pProductDir);
		}

		internal static void CreateFrameworkAssemblyFolder(string pstrLibrary, string pProductDir)
		{
			WriteRegistryDefaultValue(FrameworkAssemblyFoldersKey , pstrLibrary , pProductDir);
		}

		/// <summary>
		/// Creates the entry under the registry key, sets its default value to the folder
		/// and writes the toolbox tab name into its 'Toolbox' subkey.
		/// </summary>
		/// <param name="pstrRegPath">Registry key, where the entry must be added</param>
		/// <param name="pstrEntryName">Name of the entry subkey.</param>
		/// <param name="pstrTabName">Toolbox tab name.</param>
		/// <param name="pstrFolderPath">Full path to product folder, that must be added.</param>
		internal static void AddToolboxAssemblyFolder(string pstrRegPath, string pstrEntryName, string pstrTabName, string pstrFolderPath)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine.

			RegistryKey kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, false);
			// The first open works as an existence check. When the parent key is absent nothing is
			// written and nothing is reported. The key is then reopened with the last argument
			// true for the writes.
			if(kKey != null)
			{
				// If it exists - create a new subkey
				kKey.Close();
				kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, true);
				RegistryKey rSubKey = null;
				try
				{
					// CreateSubKey opens the entry if it already exists, so running the install
					// again overwrites the values rather than failing.
					rSubKey = kKey.CreateSubKey(pstrEntryName);
					// and set it's default value to the products base directory
					rSubKey.SetValue(null, pstrFolderPath);
					string sFoldName = "Toolbox";
					string sModuleName = "TabName";
					try
					{
						// From here on rSubKey refers to the Toolbox subkey, so the entry key is
						// closed here and the finally block closes the Toolbox subkey.
						RegistryKey rEntry = rSubKey;
						rSubKey = rSubKey.CreateSubKey(sFoldName);
						rEntry.Close();
						rSubKey.SetValue(sModuleName , pstrTabName);
						// Records today's date as a short date string in the current culture.
						rSubKey.SetValue("Update", DateTime.Today.ToShortDateString());
					}
					catch(Exception ex)
					{
						ThreadExceptionDialog dlgTh2 = new ThreadExceptionDialog(new ForwardingException(ex, string.Format("Exception occured on trying to open HKLM\\{0}\\{1} subkey \r\n Please grant [{2}] permission to the application" , rSubKey , sFoldName , "Read")));
						dlgTh2.ShowDialog();
					}
				}
				catch(Exception ex)
				{
					ThreadExceptionDialog dlgTh2 = new ThreadExceptionDialog(new ForwardingException(ex, string.Format("Exception occured on trying to open HKLM\\{0}\\{1} subkey \r\n Please grant [{2}] permission to the application" , pstrRegPath , pstrEntryName , "Read")));
					dlgTh2.ShowDialog();
				}
				finally
				{
					// Closes whichever key rSubKey refers to at this point, which is the Toolbox
					// subkey once that subkey has been created.
					if(rSubKey != null) rSubKey.Close();
					if(kKey != null) kKey.Close();
				}
			}
		}

		internal static void DeleteRegistryEntry(string pstrRegPath, string pstrEntryName)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine.
			RegistryKey kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, false);
			if(kKey != null)
			{
				try
				{
					// DeleteSubKeyTree removes the entry together with its Toolbox subkey, which
					// DeleteSubKey could not do. With false, a missing entry is not an error.
					kKey.DeleteSubKeyTree(pstrEntryName, false);
				}
				catch(Exception ex)
				{
					ThreadExceptionDialog dlgTh2 = new ThreadExceptionDialog(new ForwardingException(ex, string.Format("Exception occured on trying to open HKLM\\{0}\\{1} subkey \r\n Please grant [{2}] permission to the application" , pstrRegPath , pstrEntryName , "Read")));
					dlgTh2.ShowDialog();
				}
				finally
				{
					if(kKey != null) kKey.Close();
				}
			}
		}

		/// <summary>
		/// Creates the entry under the registry key and sets its default value to the folder.
		/// </summary>
		/// <param name="pstrRegPath">Registry key, where the entry must be added</param>
		/// <param name="pstrEntryName">Name of the entry subkey.</param>
		/// <param name="pstrFolderPath">Full path to product folder, that must be added.</param>
		internal static void WriteRegistryDefaultValue(string pstrRegPath, string pstrEntryName, string pstrFolderPath)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine.

			RegistryKey kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, false);
			// As in AddToolboxAssemblyFolder, nothing is written when the parent key does not
			// exist.
			if(kKey != null)
			{
				// If it exists - create a new subkey
				kKey.Close();
				kKey = RegistryHelper.OpenLocalMachineKey(pstrRegPath, true, true);
				RegistryKey rSubKey = null;
				try
				{
					rSubKey = kKey.CreateSubKey(pstrEntryName);
					rSubKey.SetValue(null, pstrFolderPath);
				}
				catch(Exception ex)
				{
					ThreadExceptionDialog dlgTh2 = new ThreadExceptionDialog(new ForwardingException(ex, string.Format("Exception occured on trying to open HKLM\\{0}\\{1} subkey \r\n Please grant [{2}] permission to the application" , pstrRegPath , pstrEntryName , "Read")));
					dlgTh2.ShowDialog();
				}
				finally
				{
					if(rSubKey != null) rSubKey.Close();
					if(kKey != null) kKey.Close();
				}
			}
		}

		// + 'IB2'
		// + 'IB3'
		internal static void AddBds30Mapping(string pstrMapName, string pProductDir, string[] pArComps, RegistryHelper.AccessOption enHive)
		{
			// The Bds30 and Bds20 wrappers differ only in the Mapping key they pass.
			AddMappingModules(BorlandBds30MappingKey , pstrMapName , pProductDir , pArComps , enHive);
		}

		internal static void AddBds20Mapping(string pstrMapName, string pProductDir, string[] pArComps, RegistryHelper.AccessOption enHive)
		{
			AddMappingModules(BorlandBds20MappingKey , pstrMapName , pProductDir , pArComps , enHive);
		}

		internal static void RemoveBds20Mapping(string pstrMapName, RegistryHelper.AccessOption enHive, string pProductDir, string[] pArComps)
		{
			RemoveMappingModules(BorlandBds20MappingKey , pstrMapName , enHive , pProductDir , pArComps);
		}

		internal static void RemoveBds30Mapping(string pstrMapName, RegistryHelper.AccessOption enHive, string pProductDir, string[] pArComps)
		{
			RemoveMappingModules(BorlandBds30MappingKey , pstrMapName , enHive , pProductDir , pArComps);
		}
		
		/// <summary>
		/// Removes each component's quoted entry from the map value. The entry's text is "\"" + the
		/// assembly's full name + "." + the type name + "\"". pProductDir must be the assembly file
		/// path here, because AssemblyName.GetAssemblyName reads its identity. An exception from
		/// reading it is not caught here and reaches the handler in Process.
		/// </summary>
		private static void RemoveMappingModules(string pstrRegPath, string pstrMapName, RegistryHelper.AccessOption enHive, string pProductDir, string[] pArComps)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine or current user.
			RegistryKey kKey = ((enHive == RegistryHelper.AccessOption.enHiveLocalMachine) ? RegistryHelper.OpenLocalMachineKey(pstrRegPath , true , false) : RegistryHelper.OpenCurrentUserKey(pstrRegPath , true , false));
			if(kKey != null)
			{
				string sModules = kKey.GetValue(pstrMapName) as string;
				// The key is closed after reading and reopened with the last argument true only
				// when the list has changed.
				kKey.Close();
				if(sModules != null && sModules != string.Empty)
				{
					AssemblyName asn = AssemblyName.GetAssemblyName(pProductDir);
					string sType = asn.FullName;
					
					bool bChanged = false;
					string s;
					int n;
					foreach(string sComp in pArComps)
					{
						s = "\""+sType+"."+sComp+"\"";
						// Only the first occurrence of each entry is removed.
						n = sModules.IndexOf(s);
						if(n != -1)
						{
							// When the entry has a comma before it, the comma is removed too, and
							// else the comma after it, so that the remaining list stays comma
							// separated. For example, removing "B" from "A","B" leaves "A";
							// removing "A" from "A","B" leaves "B".
							if(n > 0 && sModules[n-1] == ',')
							{
								// Removes the entry together with the comma before it, starting
								// one character earlier.
								sModules = sModules.Remove(n-1 , s.Length+1);
							}
							else
							{
								sModules = sModules.Remove(n , s.Length);
								if(n < sModules.Length && sModules[n] == ',')
									sModules = sModules.Remove(n , 1);
							}
							bChanged = true;
						}
					}
					if(bChanged)
					{
						// Get a registry key to the path specified by pstrRegPath on the local
						// machine or current user.
						kKey = (enHive == RegistryHelper.AccessOption.enHiveLocalMachine) ? RegistryHelper.OpenLocalMachineKey(pstrRegPath , true , true) : RegistryHelper.OpenCurrentUserKey(pstrRegPath , true , true);
						kKey.SetValue(pstrMapName , sModules);
						kKey.Close();
					}
				}
			}
		}

		/// <summary>
		/// Adds to the map value each component that is not already listed. When nothing is
		/// missing, the value is left untouched, so repeated runs do not create duplicates.
		/// </summary>
		private static void AddMappingModules(string pstrRegPath, string pstrMapName, string pProductDir, string[] pArComps, RegistryHelper.AccessOption enHive)
		{
			// Get a registry key to the path specified by pstrRegPath on the local
			// machine or current user.
			RegistryKey kKey = ((enHive == RegistryHelper.AccessOption.enHiveLocalMachine) ? RegistryHelper.OpenLocalMachineKey(pstrRegPath , true , false) : RegistryHelper.OpenCurrentUserKey(pstrRegPath , true , false));
			if(kKey != null)
			{
				try
				{
					string[] arValueNames = kKey.GetValueNames();
					// arMissing starts with every component, and the ones already present in the
					// value are removed from it below.
					ArrayList arMissing = new ArrayList(pArComps);
					AssemblyName asn = AssemblyName.GetAssemblyName(pProductDir);
					string sType = asn.FullName;
					string sModules = null;
					string s;
					// The value is read only when GetValueNames reports it. Otherwise sModules
					// stays null and the list is built from scratch.
					if(arValueNames != null && Array.IndexOf(arValueNames, pstrMapName) != -1)
					{
						sModules = kKey.GetValue(pstrMapName) as string;
						if(sModules != null && sModules != string.Empty)
						{
							foreach(string sComp in pArComps)
							{
								s = "\""+sType+"."+sComp+"\"";
								if(sModules.IndexOf(s) != -1)
								{
									arMissing.Remove(sComp);
								}
							}
						}
					}
					if(arMissing.Count > 0)
					{
						for(int i = 0; i < arMissing.Count; i++)
						{
							string sComp = arMissing[i] as string;
							s = "\""+sType+"."+sComp+"\"";
							if(sModules == null || sModules == string.Empty)
							{
								sModules = s;
							}
							else
							{
								// The invariant culture's list separator is ",", which matches the
								// comma handling in RemoveMappingModules. For example, "\"A\""
								// plus missing B becomes "\"A\",\"B\"".
								sModules = sModules + CultureInfo.InvariantCulture.TextInfo.ListSeparator + s;
							}
						}
						// Get a registry key to the path specified by pstrRegPath on the local
						// machine or current user.
						kKey.Close();
						// The read key is closed before the reopen, and the finally closes the
						// reopened key.
						kKey = (enHive == RegistryHelper.AccessOption.enHiveLocalMachine) ? RegistryHelper.OpenLocalMachineKey(pstrRegPath , true , true) : RegistryHelper.OpenCurrentUserKey(pstrRegPath , true , true);
						kKey.SetValue(pstrMapName , sModules);
					}
				}
				catch(Exception ex)
				{
					// Here, unlike in RemoveMappingModules, an exception from GetAssemblyName or
					// from the registry is shown and then swallowed.
					MessageBox.Show("Exception occured:" +ex.Message + "\r\nStack Trace:\r\n" +ex.StackTrace, "Adding to VS.Net Toolbox");
				}
				finally
				{
					if(kKey != null) kKey.Close();
				}
			}
		}

		/// <summary>
		/// Compares only file names, case-insensitively, and excludes this process. Processes whose
		/// MainModule cannot be read, for example because of denied access or because they have
		/// already exited, throw and are skipped by the empty catch.
		/// </summary>
		internal static bool IsProcessRunning(string pstrProcessPath)
		{
			string sFileName = Path.GetFileName(pstrProcessPath);
			foreach(System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcesses())
			{
				try
				{
					if(proc.Id != System.Diagnostics.Process.GetCurrentProcess().Id && string.Compare(sFileName, Path.GetFileName(TrimQuotes(proc.MainModule.FileName)), true) == 0)
					{
						return true;
					}
				}
				catch
				{
				}
			}
			return false;
		}

		/// <summary>
		/// Removes at most one leading and one trailing double quote. For example, "\"C:\\a
		/// b\\x.exe\"" becomes C:\a b\x.exe. A null argument throws at StartsWith.
		/// </summary>
		internal static string TrimQuotes(string pstrValue)
		{
			if(pstrValue.StartsWith("\""))
			{
				pstrValue = pstrValue.Substring(1);
			}
			if(pstrValue.EndsWith("\""))
			{
				pstrValue = pstrValue.Substring(0, pstrValue.Length - 1);
			}
			return pstrValue;
		}

		// Asks the user to close the running program until it is closed or the user gives up.
		internal static DialogResult PromptWhileProcessRunning(IWin32Window owner, string pstrProcessPath, string pstrProcessTitle)
		{
			bool bRunning = false;
			DialogResult result = DialogResult.OK;
			// Retry turns into OK and repeats the check. Ignore is returned as it is. Abort is
			// returned as Cancel. When no copy is running, the current result, OK, is returned.
			while(result == DialogResult.OK)
			{
				bRunning = false;
				if(IsProcessRunning(TrimQuotes(pstrProcessPath)))
				{
					bRunning = true;
				}
				if(!bRunning)
				{
					break;
				}
				result = MessageBox.Show(owner, string.Format("The {0} were found to be running. To properly uninstall {1}, you should close all running copies of {0} before continuing.", pstrProcessTitle, s_Product), "FlyGrid.Net Installer", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if(result == DialogResult.Retry)
				{
					result = DialogResult.OK;
				}
				else
				{
					if(result != DialogResult.Abort)
					{
						break;
					}
					result = DialogResult.Cancel;
					break;
				}
			}
			return result;
		}

		internal static bool ConfirmProcessesClosed(string pstrProcessPath, string pstrProcessTitle)
		{
			// Only Abort, which comes back as Cancel, gives false. Ignore counts as confirmation.
			DialogResult result = PromptWhileProcessRunning(null, pstrProcessPath, pstrProcessTitle);
			if(result != DialogResult.Cancel)
			{
				return true;
			}
			return false;
		}

		private static void InstallVs2005Controls(string[] pArFiles, string pstrSourceDir, string pstrFolderName, bool pblnUninstall)
		{
			// Bundles the Documents subfolder, the HKCU UserToolBoxControls key, the DTE version
			// and the year used in messages for one Visual Studio release.
			VsVersionInfo info = new VsVersionInfo("Visual Studio 2005\\Controls", "Software\\Microsoft\\VisualStudio\\8.0\\UserToolBoxControls", "8.0", "2005");
			InstallVsControls(pArFiles, pstrSourceDir, pstrFolderName, pblnUninstall, info);
		}

		private static void InstallVs2008Controls(string[] pArFiles, string pstrSourceDir, string pstrFolderName, bool pblnUninstall)
		{
			VsVersionInfo info = new VsVersionInfo("Visual Studio 2008\\Controls", "Software\\Microsoft\\VisualStudio\\9.0\\UserToolBoxControls", "9.0", "2008");
			InstallVsControls(pArFiles, pstrSourceDir, pstrFolderName, pblnUninstall, info);
		}

		private static void InstallVs2010Controls(string[] pArFiles, string pstrSourceDir, string pstrFolderName, bool pblnUninstall)
		{
			VsVersionInfo info = new VsVersionInfo("Visual Studio 2010\\Controls", "Software\\Microsoft\\VisualStudio\\10.0\\UserToolBoxControls", "10.0", "2010");
			InstallVsControls(pArFiles, pstrSourceDir, pstrFolderName, pblnUninstall, info);
		}

		// Copies the files to (or deletes them from) the user's Visual Studio controls folder
		// and lets Visual Studio pick them up.
		private static void InstallVsControls(string[] pArFiles, string pstrSourceDir, string pstrFolderName, bool pblnUninstall, VsVersionInfo info)
		{
			// The target is the user's Documents folder, the version's Controls subfolder and the
			// vendor folder, for example Documents\Visual Studio 2008\Controls\alvaTix.Net.
			string sTargetDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			sTargetDir = Path.Combine(sTargetDir, info.ControlsFolder);
			sTargetDir = Path.Combine(sTargetDir, pstrFolderName);
			// In both install and uninstall modes, the vendor's value is removed from the HKCU
			// UserToolBoxControls key first. DeleteValue with false does not fail when the value
			// is absent.
			RegistryKey kKey = RegistryHelper.OpenCurrentUserKey(info.RegistryPath, true, false);
			if(kKey != null)
			{
				kKey.DeleteValue(pstrFolderName, false);
			}
			int i;
			string sFile;
			if(pblnUninstall)
			{
				// Uninstall deletes only the listed files, matched by file name, and leaves the
				// folder in place.
				if(Directory.Exists(sTargetDir))
				{
					for(i = 0; i < pArFiles.Length; i++)
					{
						sFile = Path.Combine(sTargetDir, Path.GetFileName(pArFiles[i]));
						if(File.Exists(sFile))
						{
							File.Delete(sFile);
						}
					}
				}
			}
			else
			{
				if(!Directory.Exists(sTargetDir))
				{
					// CreateDirectory also creates any missing parent folders, such as the
					// version's Controls folder.
					Directory.CreateDirectory(sTargetDir);
				}
				CopyFilesWithRetry("Copy to Visual Studio Repository", pArFiles, pstrSourceDir, sTargetDir);
			}
			DTE oDTE = OpenDTE(info.VsVersionKey);
			if(oDTE != null)
			{
				try
				{
					try
					{
						// The same command runs after both install and uninstall. A failure is
						// shown in a message box, and Quit still runs.
						oDTE.ExecuteCommand("Tools.InstallCommunityControls", string.Empty);
					}
					catch(Exception ex)
					{
						MessageBox.Show("Exception: Your Visual Studio " + info.VsYear + " version doesn't support Tools.InstallCommunityControls command or required more permissions to run this command.\r\nException details:\r\n" + ex.Message + "\r\nStackTrace: " + ex.StackTrace);
					}
					oDTE.Quit();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Holds the per-release values that InstallVsControls needs: the Documents-relative
		/// controls folder, the HKCU registry path, the DTE version suffix and the year used in
		/// messages.
		/// </summary>
		internal struct VsVersionInfo
		{
			internal string ControlsFolder;
			internal string RegistryPath;
			internal string VsVersionKey;
			internal string VsYear;

			internal VsVersionInfo(string pstrControlsFolder, string pstrRegistryPath, string pstrVsVersionKey, string pstrVsYear)
			{
				ControlsFolder = pstrControlsFolder;
				RegistryPath = pstrRegistryPath;
				VsVersionKey = pstrVsVersionKey;
				VsYear = pstrVsYear;
			}
		}
	}
}
