/*
 * Checks two installer programs by running them under mono against a fake home and registry kept
 * in a per-test temp folder. Each test creates as folders the registry keys the installer should
 * find, copies the installer and its two interop dlls from the test output folder, runs it with
 * HOME and MONO_REGISTRY_PATH pointing into that folder, and then reads values.xml files and
 * copied files. installhelper takes install or uninstall, and VsToolboxSetup takes the IM3, IM4,
 * IM5, IM10, IB2, IB3 and U arguments, alone or several in one run. Dispose deletes the whole
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

// Runs the two installer programs as a user does (mono, MONO_IOMAP=all) with a throwaway HOME and
// MONO_REGISTRY_PATH. Mono keeps the registry as folders with lower-cased key names and a values.xml
// each: LocalMachine under MONO_REGISTRY_PATH, CurrentUser under $HOME/.mono/registry.
public class InstallerTests : IDisposable
{
	/// <summary>
	/// Both prefixes end in a backslash, so version subkeys append directly.
	/// </summary>
	const string Net = @"Software\Microsoft\.NETFramework\", Vs = @"Software\Microsoft\VisualStudio\";
	static readonly string Built = AppDomain.CurrentDomain.BaseDirectory;
	/// <summary>
	/// These are the two .NET 2.0 AssemblyFoldersEx keys, and Net40 holds the two 4.0 ones.
	/// </summary>
	static readonly string[] Net20 = { Net + @"v2.0.50215\AssemblyFoldersEx", Net + @"v2.0.50727\AssemblyFoldersEx" };
	static readonly string[] Net40 = { Net + @"v4.0.30319\AssemblyFoldersEx", Net + @"v4.0.30128\AssemblyFoldersEx" };
	/// <summary>
	/// Six[0] is the FlyGrid dll, which Toolbox replaces with a real assembly.
	/// </summary>
	static readonly string[] Six = { "JalveVex.FlyGrid.dll", "JalveVex.FlyGrid.xml", "JalveVex.FlyGrid.Columns.dll", "JalveVex.FlyGrid.Columns.xml", "JalveVex.FlyGrid.Design.dll", "JalveVex.FlyGrid.Styles.dll" };
	/// <summary>
	/// A Guid gives each test instance its own folder.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "flygrid-" + Guid.NewGuid().ToString("N"));

	public void Dispose() { Directory.Delete(root, true); }

	string P(params string[] parts) { return Path.Combine(root, Path.Combine(parts)); }
	string Home { get { return P("home"); } }
	/// <summary>
	/// Maps a key to its Mono folder, for example
	/// Software\Microsoft\VisualStudio\8.0\AssemblyFolders becomes
	/// reg/LocalMachine/software/microsoft/visualstudio/8.0/assemblyfolders.
	/// </summary>
	string Hklm(string key) { return P("reg", "LocalMachine", key.ToLowerInvariant().Replace('\\', '/')); }
	string Hkcu(string key) { return P("home", ".mono", "registry", "CurrentUser", key.ToLowerInvariant().Replace('\\', '/')); }
	string Controls(string year) { return P("home", "Visual Studio " + year, "Controls", "alvaTix.Net"); }
	/// <summary>
	/// Builds one string value element in Mono's values.xml form.
	/// </summary>
	static string Val(string name, string value) { return "<value name=\"" + name + "\" type=\"string\">" + value + "</value>"; }
	/// <summary>
	/// Returns null when the key has no values file.
	/// </summary>
	static string Values(string key) { string f = Path.Combine(key, "values.xml"); return File.Exists(f) ? File.ReadAllText(f) : null; }
	static void Key(string key, string values = null)
	{
		Directory.CreateDirectory(key);
		if(values != null) File.WriteAllText(Path.Combine(key, "values.xml"), "<values>" + values + "</values>");
	}

	string Copy(string dir, string exe)
	{
		Directory.CreateDirectory(dir);
		// File.Copy without overwrite throws if the file is already there, so each folder is
		// filled only once per test.
		foreach(string f in new[] { exe, "envdte.dll", "Microsoft.VisualStudio.Interop.dll" })
			File.Copy(Path.Combine(Built, f), Path.Combine(dir, f));
		return Path.Combine(dir, exe);
	}

	// installhelper in app/Setup with the library in its sibling app/Bin.
	string Helper(bool bin = true)
	{
		// Passing false leaves out app/Bin, for the test where the sibling folder is missing.
		if(bin)
		{
			Directory.CreateDirectory(P("app", "Bin"));
			// The contents "dll" and "xml" mark the files whose copies are checked later.
			File.WriteAllText(P("app", "Bin", "JalveVex.FlyGrid.dll"), "dll");
			File.WriteAllText(P("app", "Bin", "JalveVex.FlyGrid.xml"), "xml");
		}
		return Copy(P("app", "Setup"), "installhelper.exe");
	}

	// VsToolboxSetup with the six library files beside it; the FlyGrid dll is a real assembly
	// because the Borland entries are built from its name.
	string Toolbox()
	{
		string exe = Copy(P("vs"), "VsToolboxSetup.exe");
		foreach(string f in Six) File.WriteAllText(P("vs", f), f);
		// Overwrite is needed because the loop above has just written this file.
		File.Copy(Path.Combine(Built, "installhelper.exe"), P("vs", Six[0]), true);
		return exe;
	}

	// True when the program ended by itself (with exit code 0); false when it still waited after
	// ms (a modal message box) and was ended.
	bool Run(string exe, string args, int ms = 60000)
	{
		// The exe path is quoted so that a temp path with spaces stays one argument.
		var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false };
		psi.EnvironmentVariables["HOME"] = Home;
		psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = P("reg");
		psi.EnvironmentVariables["MONO_IOMAP"] = "all";
		using(Process p = Process.Start(psi))
		{
			// A program that ends by itself must exit with code 0.
			if(p.WaitForExit(ms)) { Assert.Equal(0, p.ExitCode); return true; }
			p.Kill();
			// Waiting after Kill makes sure the process is gone before Dispose deletes its folder.
			p.WaitForExit();
			return false;
		}
	}

	/// <summary>
	/// These are the three LocalMachine keys installhelper registers under.
	/// </summary>
	string[] HelperKeys { get { return new[] { Net20[0], Net20[1], Vs + @"8.0\AssemblyFolders" }; } }

	void HelperInstall()
	{
		foreach(string k in HelperKeys) Key(Hklm(k));
		// A stale alvaTix.Net toolbox entry that the install is expected to drop.
		Key(Hkcu(Vs + @"8.0\UserToolBoxControls"), Val("alvaTix.Net", "old"));
		Assert.True(Run(Helper(), "install"));
	}

	[Fact]
	public void InstallhelperInstallRegistersBinAndCopiesTheLibrary()
	{
		HelperInstall();
		// Each registration's value is the Bin path with a trailing backslash, alone between tags.
		foreach(string k in HelperKeys) Assert.Contains(">" + P("app", "Bin") + "\\<", Values(Hklm(k + @"\JalveVex.FlyGrid")));
		Assert.DoesNotContain("alvaTix.Net", Values(Hkcu(Vs + @"8.0\UserToolBoxControls")));
		Assert.Equal("dll", File.ReadAllText(Path.Combine(Controls("2005"), "JalveVex.FlyGrid.dll")));
		Assert.Equal("xml", File.ReadAllText(Path.Combine(Controls("2005"), "JalveVex.FlyGrid.xml")));
	}

	[Fact]
	public void InstallhelperUninstallRemovesRegistrationsAndFiles()
	{
		HelperInstall();
		// The exe copied by HelperInstall is reused, since calling Helper again would throw on the
		// existing copies.
		Assert.True(Run(P("app", "Setup", "installhelper.exe"), "uninstall"));
		foreach(string k in HelperKeys) Assert.False(Directory.Exists(Hklm(k + @"\JalveVex.FlyGrid")));
		Assert.False(Directory.Exists(Controls("2005")));
	}

	[Theory]
	[InlineData("")]
	[InlineData("bogus")]
	public void InstallhelperWithoutAValidArgumentExitsSilently(string arg)
	{
		// The keys exist, so a missing registration shows that the argument was ignored.
		foreach(string k in HelperKeys) Key(Hklm(k));
		Assert.True(Run(Helper(), arg));
		Assert.False(Directory.Exists(Hklm(HelperKeys[2] + @"\JalveVex.FlyGrid")));
		Assert.False(Directory.Exists(P("home", "Visual Studio 2005")));
	}

	[Fact]
	public void InstallhelperRegistersOnlyUnderKeysThatExist()
	{
		// With no keys made beforehand, nothing is written to the registry, yet the library is
		// still copied.
		Assert.True(Run(Helper(), "install"));
		Assert.False(Directory.Exists(Hklm("Software")));
		Assert.True(File.Exists(Path.Combine(Controls("2005"), "JalveVex.FlyGrid.dll")));
	}

	[Fact]
	public void InstallhelperWithoutBinSiblingDoesNothing()
	{
		foreach(string k in HelperKeys) Key(Hklm(k));
		Assert.True(Run(Helper(false), "install"));
		Assert.False(Directory.Exists(Hklm(HelperKeys[2] + @"\JalveVex.FlyGrid")));
		Assert.False(Directory.Exists(P("home", "Visual Studio 2005")));
	}

	[Fact]
	public void IM3RegistersAndReportsThatVisualStudioCannotBeReached()
	{
		// IM3 writes to the unversioned .NET AssemblyFolders key and to VS 7.1.
		string[] keys = { Net + "AssemblyFolders", Vs + @"7.1\AssemblyFolders" };
		foreach(string k in keys) Key(Hklm(k));
		// The toolbox step shows "Couldn't create Visual Studio DTE object" and waits for OK.
		Assert.False(Run(Toolbox(), "IM3", 10000));
		// The registrations are written before the message box that stopped the run.
		foreach(string k in keys) Assert.Contains(">" + P("vs") + "\\<", Values(Hklm(k + @"\JalveVex.FlyGrid")));
	}

	[Theory]
	[InlineData("IM4", "8.0", "2005")]
	[InlineData("IM5", "9.0", "2008")]
	public void IM4AndIM5RegisterAndCopyTheSixFiles(string arg, string vs, string year)
	{
		string[] keys = { Net20[0], Net20[1], Vs + vs + @"\AssemblyFolders" };
		foreach(string k in keys) Key(Hklm(k));
		Key(Hkcu(Vs + vs + @"\UserToolBoxControls"), Val("alvaTix.Net", "old"));
		Assert.True(Run(Toolbox(), arg));
		foreach(string k in keys) Assert.Contains(">" + P("vs") + "\\<", Values(Hklm(k + @"\JalveVex.FlyGrid")));
		Assert.DoesNotContain("alvaTix.Net", Values(Hkcu(Vs + vs + @"\UserToolBoxControls")));
		// All six files reach the year's Controls folder.
		Assert.Equal(6, Directory.GetFiles(Controls(year)).Length);
	}

	[Fact]
	public void IM10RegistersTheNet40FolderWithItsToolboxSubkey()
	{
		foreach(string k in Net40) Key(Hklm(k));
		Key(Hklm(Vs + @"10.0\AssemblyFolders"));
		Assert.True(Run(Toolbox(), "IM10"));
		// IM10 registers the ".Net 4.0" subfolder beside the exe, under the key name FlyGrid.Net.
		string dir = ">" + P("vs") + @"\.Net 4.0\<";
		foreach(string k in Net40)
		{
			Assert.Contains(dir, Values(Hklm(k + @"\FlyGrid.Net")));
			Assert.Contains(">alvaTix.Net<", Values(Hklm(k + @"\FlyGrid.Net\Toolbox")));
		}
		Assert.Contains(dir, Values(Hklm(Vs + @"10.0\AssemblyFolders\FlyGrid.Net")));
	}

	[Theory]
	[InlineData("IB2", "2.0")]
	[InlineData("IB3", "3.0")]
	public void IB2AndIB3AddFlyGridAndTreeCollectionOnce(string arg, string bds)
	{
		string key = @"Software\Borland\BDS\" + bds + @"\ToolForm\Mapping";
		Key(Hklm(key));
		// The existing CurrentUser mapping is "Other", quoted as &quot; in XML.
		Key(Hkcu(key), Val("General", "&quot;Other&quot;"));
		string exe = Toolbox();
		Assert.True(Run(exe, arg));
		// Each entry is the quoted full assembly name of Six[0] followed by a type name in the
		// JalveVex.Windows.Forms namespace.
		string e = "&quot;" + AssemblyName.GetAssemblyName(P("vs", Six[0])).FullName + ".JalveVex.Windows.Forms.";
		string added = e + "FlyGrid&quot;," + e + "Data.TreeCollection&quot;<";
		Assert.Contains(">" + added, Values(Hklm(key)));
		// In CurrentUser the two entries are appended after the existing "Other".
		Assert.Contains(">&quot;Other&quot;," + added, Values(Hkcu(key)));
		string once = Values(Hkcu(key));
		Assert.True(Run(exe, arg));
		// A second run leaves the values unchanged, adding no duplicates.
		Assert.Equal(once, Values(Hkcu(key)));
	}

	[Fact]
	public void URemovesTheRegistrationsItsCodeNames()
	{
		// These are the keys from which U must remove the JalveVex.FlyGrid subkey.
		string[] lm = { Net + "AssemblyFolders", Net20[0], Net20[1], Vs + @"7.1\AssemblyFolders", Vs + @"8.0\AssemblyFolders" };
		string[] bds = { @"Software\Borland\BDS\2.0\ToolForm\Mapping", @"Software\Borland\BDS\3.0\ToolForm\Mapping" };
		foreach(string k in Net40) Key(Hklm(k));
		foreach(string k in bds) { Key(Hklm(k)); Key(Hkcu(k), Val("General", "&quot;Other&quot;")); }
		// IM3's two entries are written here because IM3 itself ends on a message box.
		foreach(string k in lm) Key(Hklm(k));
		foreach(string k in new[] { lm[0], lm[3] }) Key(Hklm(k + @"\JalveVex.FlyGrid"), Val("", "x"));
		string exe = Toolbox();
		// One run handles several arguments in turn.
		Assert.True(Run(exe, "IM4 IM10 IB2 IB3"));
		// This confirms the install happened before U is run.
		Assert.True(Directory.Exists(Hklm(Net40[0] + @"\FlyGrid.Net\Toolbox")));
		Assert.True(Run(exe, "U"));
		foreach(string k in lm) Assert.False(Directory.Exists(Hklm(k + @"\JalveVex.FlyGrid")));
		foreach(string k in Net40) Assert.False(Directory.Exists(Hklm(k + @"\FlyGrid.Net")));
		foreach(string k in bds)
		{
			Assert.DoesNotContain("JalveVex", Values(Hklm(k)));
			// U strips only the JalveVex entries and keeps "Other".
			Assert.Contains(">&quot;Other&quot;<", Values(Hkcu(k)));
		}
	}

	[Fact]
	public void UWithNothingInstalledEndsQuietly()
	{
		foreach(string k in Net40) Key(Hklm(k));
		Key(Hklm(Vs + @"8.0\AssemblyFolders"));
		// U with nothing registered exits with 0, without a message box.
		Assert.True(Run(Toolbox(), "U"));
	}

	[Fact]
	public void VsToolboxSetupWritesOnlyUnderKeysThatExist()
	{
		Assert.True(Run(Toolbox(), "IM4 IM10 IB2"));
		// With no keys made beforehand, neither hive gets a Software folder, but IM4 still copies
		// the six files.
		Assert.False(Directory.Exists(Hklm("Software")));
		Assert.False(Directory.Exists(Hkcu("Software")));
		Assert.Equal(6, Directory.GetFiles(Controls("2005")).Length);
	}
}
