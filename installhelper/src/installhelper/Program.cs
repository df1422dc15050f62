/*
 * Registers or removes a control library for a design-time IDE, depending on the first
 * command-line argument. Main finds the Bin folder that sits beside the executable's folder. On
 * "install" it writes assembly-folder registry entries, copies the DLL and XML into a per-user
 * controls folder and asks the IDE to load them. On "uninstall" it deletes those registry entries,
 * removes the toolbox items and deletes the copied files. Registry access goes through
 * RegistryUtils, the IDE is driven through an EnvDTE automation object from InitDTE, and most
 * failures are swallowed or shown in a dialog rather than ending the process with an error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace installhelper
{
	class Program
	{
		/// <summary>
		/// Toolbox item names removed on uninstall; each is compared exactly against an item's
		/// Name.
		/// </summary>
		private static readonly string[] _components = new string[]{ "FlyGrid", "TreeCollection" };

		private const string _dllName = "JalveVex.FlyGrid.dll";
		private const string _xmlName = "JalveVex.FlyGrid.xml";
		private const string _namespace = "JalveVex.FlyGrid";
		/// <summary>
		/// Used in three ways: as the toolbox tab name, as the subfolder under the per-user
		/// Controls folder, and as the value name deleted from UserToolBoxControls.
		/// </summary>
		private const string _tabName = "alvaTix.Net";

		/// <summary>
		/// Only cleared on uninstall; install never writes under this key.
		/// </summary>
		internal static string msdotNetKey = @"Software\Microsoft\.NETFramework\AssemblyFolders";

		internal const string msIdeKey8 = @"Software\Microsoft\VisualStudio\8.0\AssemblyFolders";
		internal const string msdotNet2Key = @"Software\Microsoft\.NETFramework\v2.0.50215\AssemblyFoldersEx";
		internal const string msdotNet2RCKey = @"Software\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx";

		// args: {install|uninstall}
		[STAThread]
		private static void Main(string[] args)
		{
			// With no argument nothing is done; an unknown argument throws below and is swallowed
			// by the outer catch, so the process also exits quietly.
			if(args.Length == 0)
				return;

			try
			{
				DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(Application.ExecutablePath));
				// The DLL is expected in a "Bin" folder that is a sibling of the executable's
				// folder, e.g. an executable in <root>\Setup gives <root>\Bin\. If there is no
				// such folder the index throws and the outer catch ends the run with no changes.
				string path = di.Parent.GetDirectories("Bin")[0].FullName;
				if(!path.EndsWith("\\"))
					path += "\\";

				string dllPath = Path.Combine(path, _dllName);
				switch(args[0].ToLower())
				{
					case "install":
					{
						RegisterPathInDotNetAsmFoldersEx(_namespace, path);
						// The same Bin path is both the registry value written here and the copy
						// source used below.
						RegisterPathInIDES(msIdeKey8, _namespace, path);

						string[] sourceFiles = new string[] { 
							_dllName, 
							_xmlName};
				
						InstallIntoVS2005(sourceFiles, path, _tabName, false);
					}
					break;

					case "uninstall":
					{
						// Entries are removed from the IDE key and from all three framework keys,
						// including the older AssemblyFolders key that install never writes.
						UnRegisterPathInIDES(_namespace);
						UnregisterPathInDotNetAsmFolders(_namespace);
						UnregisterPathInDotNetAsmFoldersEx(_namespace);

						string[] sourceFiles = new string[] { 
							_dllName, 
							_xmlName};
				
						InstallIntoVS2005(sourceFiles, path, _tabName, true);
					}
					break;

					default:
						throw new ApplicationException("Invalid installer parameter");
				}

			}
			catch(Exception)
			{
			}
		}


		/// <summary>
		/// Writes the same entry under both framework AssemblyFoldersEx keys; each key is skipped
		/// on its own if it is missing.
		/// </summary>
		internal static void RegisterPathInDotNetAsmFoldersEx(string pathName, string path)
		{
			RegisterPathInIDES(msdotNet2Key, pathName, path);
			RegisterPathInIDES(msdotNet2RCKey, pathName, path);
		}


		/// <summary>
		/// Opens the key first with createKey false as an existence test, so nothing is written on
		/// a machine that lacks the key. Only then does it reopen the key and set the default value
		/// of the pathName subkey to path. Write errors are swallowed, and every opened handle is
		/// closed in finally.
		/// </summary>
		internal static void RegisterPathInIDES(string registryKey, string pathName, string path)
		{
			RegistryKey exists = RegistryUtils.SafeOpenHKLMSubKey(registryKey, true, false);
			if(exists != null)
			{
				RegistryKey devStudio = RegistryUtils.SafeOpenHKLMSubKey(registryKey, true, true);
				RegistryKey reg = null;
				try 
				{
					reg = devStudio.CreateSubKey(pathName);
					reg.SetValue(null, path);
				}
				catch(System.Exception) 
				{
				}
				finally 
				{
					if (reg != null)
						reg.Close();
					if (devStudio != null)
						devStudio.Close();
					exists.Close();
				}
			}
		}
		internal static void UnRegisterPathInIDES(string pathName)
		{
			UnRegisterPathInIDES(msIdeKey8, pathName);
		}


		/// <summary>
		/// DeleteSubKey is told not to throw when pathName is absent, so running uninstall twice is
		/// harmless; other errors are swallowed.
		/// </summary>
		internal static void UnRegisterPathInIDES(string registrykey, string pathName)
		{
			RegistryKey exists = RegistryUtils.SafeOpenHKLMSubKey(registrykey, true, false);
			if(exists != null)
			{
				try 
				{
					exists.DeleteSubKey(pathName, false);
				}
				catch(System.Exception) 
				{
				}
				finally 
				{
					if (exists!= null)
						exists.Close();
				}
			}
		}

		internal static void UnregisterPathInDotNetAsmFolders(string pathName)
		{
			UnRegisterPathInIDES(msdotNetKey, pathName);
		}
		internal static void UnregisterPathInDotNetAsmFoldersEx(string pathName)
		{
			UnRegisterPathInIDES(msdotNet2Key, pathName);
			UnRegisterPathInIDES(msdotNet2RCKey, pathName);
		}


		internal static void RemoveLibFromToolBox(string tabName, string[] classNames)
		{
			RemoveLibFromToolBox(tabName, classNames, "8.0", true);
		}

		/// <summary>
		/// Starts an IDE instance for the given version and finds the first tab whose name equals
		/// tabName. It deletes matching items, removes the tab if it ends up empty, then quits the
		/// instance. With silently set, failures show no message.
		/// </summary>
		internal static void RemoveLibFromToolBox(string tabName, string[] classNames, string vsPrefix, bool silently)
		{
			try
			{
				EnvDTE.DTE dte = InitDTE(vsPrefix);
				if (dte != null)
				{
					EnvDTE.Window wnd = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
					// Get the tab node and remove components from it
					EnvDTE.ToolBoxTabs tbTabs = ((EnvDTE.ToolBox)wnd.Object).ToolBoxTabs;
					EnvDTE.ToolBoxTab tbTab = null;
        
					// Automation collections are 1-based, so the loops run from 1 through Count.
					for (int i = 1; i <= tbTabs.Count; i++)
					{
						tbTab = tbTabs.Item(i);
						if (tbTab.Name.Equals(tabName))
						{
							for (int j = 1; j <= tbTab.ToolBoxItems.Count; j++)
							{
								EnvDTE.ToolBoxItem itm = tbTab.ToolBoxItems.Item(j);
								if (itm != null)
								{
									foreach(string className in classNames)
									{
										if(itm.Name == className)
										{
											itm.Delete();
											// Deleting shifts the remaining items down, so j is
											// reset to 0 and the increment restarts the scan at
											// item 1. The loop ends only after a full pass finds
											// no match.
											j = 0;
											break;
										}
									}
								}
							}
							// The count is read again after the deletions, so a tab left empty is
							// removed.
							if (tbTab.ToolBoxItems.Count == 0)
							{
								// delete this tabs if no items in it
								tbTab.Delete();
							}
							break;
						}
					}
					dte.Quit();
				}
				else
				{
					if(!silently)
					
						MessageBox.Show("Couldn't create Visual Studio DTE object", "Adding to VS.Net Toolbox");
				}
			}
			catch (Exception e)
			{
				if(!silently)
					MessageBox.Show("Exception occured:" + e.Message + "\r\nStack Trace:\r\n" + e.StackTrace, "Removing From VS Toolbox");
			}
		}
		

		/// <summary>
		/// Serves both directions: uninstall removes toolbox items and copied files, otherwise the
		/// files are copied and the IDE is asked to install controls. While the IDE process is
		/// running the user must close it or cancel, and cancel returns before any change is made.
		/// </summary>
		private static void InstallIntoVS2005(string[] sourceFiles, string srcFolder, string targetSubFolder, bool uninstall)
		{
			DialogResult userChoice;
			// Running processes are checked again after each Retry; the loop ends only when none
			// are left.
			while(Process.GetProcessesByName("devenv").Length > 0)
			{
				userChoice = MessageBox.Show(String.Format("Please close all running instances of Microsoft Visual Studio \n" + 
					"to {0} Microsoft Visual Studio Toolbox.", uninstall? "remove the control from":"install the control into"), "Toolbox Tool",
					MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if(userChoice == DialogResult.Cancel)
					return;
			}
								
			string myDocFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			myDocFolder = Path.Combine(myDocFolder, @"Visual Studio 2005\Controls");
			// The target is <Personal folder>\Visual Studio 2005\Controls\<targetSubFolder>.
			myDocFolder = Path.Combine(myDocFolder, targetSubFolder);

			//we have to Delete this registry key always, first of all 
			//(because install location of VS2005 may change at any time) because otherwise
			//VB gets exception when adding to new toolbox tab

			//first, need to look HKCU own key
			RegistryKey regKey = RegistryUtils.SafeOpenHKCUSubKey(@"Software\Microsoft\VisualStudio\8.0\UserToolBoxControls", true, false);
			if(regKey != null)
			{
				// Passing false means a missing value is not an error.
				regKey.DeleteValue(targetSubFolder, false);
				regKey.Close();
			}

			if(uninstall)
			{
				RemoveLibFromToolBox(_tabName, _components);

				if(Directory.Exists(myDocFolder))
				{
					// Only the file name of each source is used, so every copied file is looked up
					// directly in the target folder.
					for(int i = 0; i < sourceFiles.Length; i++)
					{
						string targetPath = Path.Combine(myDocFolder, Path.GetFileName(sourceFiles[i]));
						if(File.Exists(targetPath))
							File.Delete(targetPath);
					}
					try
					{
						// The folder is removed only when a subfolder name is set and no files
						// remain; any failure, such as leftover subfolders, is ignored.
						if(!String.IsNullOrEmpty(targetSubFolder) && 
							Directory.GetFiles(myDocFolder).Length == 0)
							Directory.Delete(myDocFolder);
					}
					catch{}
				}
			}
			else
			{
				if(!Directory.Exists(myDocFolder))
					Directory.CreateDirectory(myDocFolder);

				// Runs before the IDE command, so the files are already in place when the command
				// is invoked.
				CopyFiles("Copy to Visual Studio Repository", sourceFiles, srcFolder, myDocFolder);

				EnvDTE.DTE dte = InitDTE(@"8.0");
				if(dte != null)
				{
					try
					{
						try
						{
							// An error in the command is shown to the user, and Quit still runs
							// afterwards to close the automation instance; errors from Quit itself
							// are ignored.
							dte.ExecuteCommand("Tools.InstallCommunityControls", String.Empty);
						}
						catch(Exception e)
						{
							MessageBox.Show("Error when trying to add components to Visual Studio Toolbox.\r\n" + e.Message);
						}
						dte.Quit();
					}
					catch{}
				}
			}
		}

		/// <summary>
		/// Copies each named file from srcPath to trgPath, overwriting files that already exist.
		/// When a copy fails the user chooses: Retry repeats the same file, Ignore moves on to the
		/// next, and Abort returns and skips all remaining files. Retry is the default button.
		/// </summary>
		private static void CopyFiles(string operationName, string[] files, string srcPath, string trgPath)
		{
			foreach(string file in files)
			{
				while(true)
				{
					string srcName = Path.Combine(srcPath, file);
					string trgName = Path.Combine(trgPath, file);
					try
					{
						File.Copy(srcName, trgName, true);
					}
					catch(Exception exp)
					{
						DialogResult res = MessageBox.Show(string.Format("Exception occured on copy {0} to {1}:{2}\r\nStackTrace:\r\n{3}", 
							srcName, trgName, exp.Message, exp.StackTrace), operationName, MessageBoxButtons.AbortRetryIgnore,  MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
						if(res == DialogResult.Abort)
							return;
						else if(res == DialogResult.Retry)
							continue;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Builds the ProgID "VisualStudio.DTE.&lt;vsPrefix&gt;", e.g. "VisualStudio.DTE.8.0" for
		/// "8.0", or plain "VisualStudio.DTE" when the prefix is null or empty, then creates the
		/// COM object. Any failure returns null, which callers treat as no IDE being available.
		/// </summary>
		private static EnvDTE.DTE InitDTE(string vsPrefix)
		{
			try
			{
				string p_progID = "VisualStudio.DTE";
				if (vsPrefix != null && vsPrefix != String.Empty)
				{
					p_progID = p_progID + "."+vsPrefix;
				}

				Type typ = Type.GetTypeFromProgID(p_progID, true);
				if(typ == null)
				{
					typ = Type.GetTypeFromProgID("VisualStudio.DTE", true);
				}

				return Activator.CreateInstance(typ) as EnvDTE.DTE;
			}
			catch
			{
				return null;
			}
		}
	}
}
