/*
 * Opens registry keys under the local-machine and current-user hives, first demanding a
 * code-access RegistryPermission on the subkey path and then opening the key, creating it first
 * when asked. Each hive has a demand method and an open method. The open method calls the demand
 * method first and returns null without touching the registry if the demand fails. Errors at every
 * step are wrapped in ForwardingException and shown in a modal ThreadExceptionDialog rather than
 * thrown, so callers only ever see a null key or a false result.
 */
using Microsoft.Win32;
using System;
using System.Security.Permissions;
namespace RegistryAccess
{
    /// <summary>
    /// Pairs a new user-facing message with a caught exception while reporting that exception's
    /// Source and StackTrace, so the dialog points at the original failure rather than at where the
    /// wrapper was built; ex must not be null, or reading either property will throw.
    /// </summary>
    class ForwardingException : System.Exception
    {
        private Exception inner;
        public ForwardingException(Exception ex, string mes) : base(mes)
        {
            inner = ex;
        }
        public override string Source
        {
            get { return inner.Source; }
        }

        public override string StackTrace
        {
            get { return inner.StackTrace; }
        }
    }

    class RegistryHelper
    {
        /// <summary>
        /// These are plain numbered values, not bit flags: enHiveCurrentUser is 3, which equals
        /// Enabled | enHiveLocalMachine when combined bitwise.
        /// </summary>
        internal enum AccessOption
        {
            Disabled = 0x0,
            Enabled = 0x1,
            enHiveLocalMachine = 0x2,
            enHiveCurrentUser = 0x3
        };
        
        /// <summary>
        /// Demands Read alone, or Create|Write|Read when writable, over the path
        /// HKEY_LOCAL_MACHINE\&lt;subKey&gt;\. (for subKey "Software\X" that is
        /// HKEY_LOCAL_MACHINE\Software\X\.); Demand throws when the permission is not granted, and
        /// the catch turns that into a dialog and a false result.
        /// </summary>
        internal static bool DemandLocalMachineAccess(string subKey, bool writable)
        {
            RegistryPermissionAccess access;
            try
            {
                access = writable ? RegistryPermissionAccess.Create | RegistryPermissionAccess.Write | RegistryPermissionAccess.Read : RegistryPermissionAccess.Read;
                RegistryPermission RP = new RegistryPermission(access, @"HKEY_LOCAL_MACHINE" + "\\" + subKey + "\\" + ".");
                RP.Demand();
                return true;
            }
            catch (Exception e)
            {
                var error = new ForwardingException(e, string.Format("Exception occured on trying to demand RegistryPermissionAccess to HKLM\\{0}.\r\n Please grant this permission on {1} to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                dialog.ShowDialog();
                return false;
            }
        }
        /// <summary>
        /// Always passes create as true, so a writable open makes the key if it is missing; with
        /// writable false the flag has no effect.
        /// </summary>
        internal static Microsoft.Win32.RegistryKey OpenOrCreateLocalMachineKey(string subKey, bool writable)
        {
            return OpenLocalMachineKey(subKey, writable, true);
        }
        /// <summary>
        /// Returns an open RegistryKey that the caller owns and must close, or null when the demand
        /// fails, the key is missing on a read-only open, or any registry call throws, in which
        /// case a dialog has already been shown.
        /// </summary>
        internal static Microsoft.Win32.RegistryKey OpenLocalMachineKey(string subKey, bool writable, bool create)
        {
            if (DemandLocalMachineAccess(subKey, writable))
            {
                Microsoft.Win32.RegistryKey key;
                try
                {
                    key = null;
                    if (writable)
                    {
                        // create is only honoured on writable opens; a read-only open of a missing
                        // key just gets null from OpenSubKey.
                        if (create)
                        {
                            try
                            {
                                // CreateSubKey only guarantees the key exists; its handle is
                                // closed at once, and the key is reopened below with the requested
                                // access, so exactly one handle reaches the caller.
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(subKey);
                                if (key != null)
                                {
                                    key.Close();
                                }
                            }
                            catch (Exception e)
                            {
                                var error = new ForwardingException(e, string.Format("Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                                System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                                dialog.ShowDialog();
                                return null;
                            }
                        }
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, writable);
                        return key;
                    }
                    else
                    {
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, writable);
                        return key;
                    }
                }
                catch (Exception e)
                {
                    var error = new ForwardingException(e, string.Format("Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                    System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                    dialog.ShowDialog();
                    return null;
                }
            }
            else
            {
                // The demand method has already shown its own dialog, so this path returns null
                // silently.
                return null;
            }
        }
        /// <summary>
        /// Same access rules as DemandLocalMachineAccess, but the permission path is rooted at
        /// HKEY_USERS, giving HKEY_USERS\&lt;subKey&gt;\. for the demand.
        /// </summary>
        internal static bool DemandCurrentUserAccess(string subKey, bool writable)
        {

            RegistryPermissionAccess access;

            try
            {
                access = writable ? RegistryPermissionAccess.Create | RegistryPermissionAccess.Write | RegistryPermissionAccess.Read : RegistryPermissionAccess.Read;
                RegistryPermission RP = new RegistryPermission(access, "HKEY_USERS" + "\\" + subKey + "\\" + ".");
                RP.Demand();
                return true;
            }
            catch (Exception e)
            {
                var error = new ForwardingException(e, string.Format("Exception occured on trying to demand RegistryPermissionAccess to HKLM\\{0}.\r\n Please grant this permission on {1} to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                dialog.ShowDialog();
                return false;
            }
        }
        /// <summary>
        /// Mirrors OpenLocalMachineKey step for step against Registry.CurrentUser, with the same
        /// null-on-failure contract and the same rule that the caller must close the returned key.
        /// </summary>
        internal static Microsoft.Win32.RegistryKey OpenCurrentUserKey(string subKey, bool writable, bool create)
        {
            if (DemandCurrentUserAccess(subKey, writable))
            {
                Microsoft.Win32.RegistryKey key;
                try
                {
                    key = null;
                    if (writable)
                    {
                        if (create)
                        {
                            try
                            {
                                // As in the local-machine branch, this handle exists only to make
                                // sure the key is there, and the reopen below supplies the one the
                                // caller receives.
                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subKey);
                                if (key != null)
                                {
                                    key.Close();
                                }
                            }
                            catch (Exception e)
                            {
                                var error = new ForwardingException(e, string.Format("Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                                System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                                dialog.ShowDialog();
                                return null;
                            }
                        }
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, writable);
                        return key;
                    }
                    else
                    {
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey, writable);
                        return key;
                    }
                }
                catch (Exception e)
                {
                    var error = new ForwardingException(e, string.Format("Exception occured on trying to open HKLM\\{0} subkey \r\n Please grant [{1}] permission to the application", subKey, writable ? "Read|Write|Create" : "Read"));
                    System.Windows.Forms.ThreadExceptionDialog dialog = new System.Windows.Forms.ThreadExceptionDialog(error);
                    dialog.ShowDialog();
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Forces create to true, so a writable open under the current user makes a missing key
        /// before reopening it.
        /// </summary>
        internal static Microsoft.Win32.RegistryKey OpenOrCreateCurrentUserKey(string subKey, bool writable)
        {
            return OpenCurrentUserKey(subKey, writable, true);
        }
    }
}
