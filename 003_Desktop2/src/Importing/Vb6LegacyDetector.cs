/*
 * Detects a legacy installation through file-association keys under HKEY_CLASSES_ROOT and keeps a
 * per-user "import done" flag under HKEY_CURRENT_USER. Callers can check both before offering an
 * import and set the flag afterwards. Registry errors are swallowed: the checks then return false
 * and marking does nothing.
 */
using System;
using Microsoft.Win32;

namespace Desktop2.Importing
{
	internal static class Vb6LegacyDetector
	{
		// HKCU marker for "already imported".
		private const string ImportStateKey = @"Software\DalneMex\FakturaVAT\Import";
		private const string ImportDoneValue = "VB6ImportDone";

		// True when the legacy VB6 FakturaVAT (.fkt) file association is registered.
		public static bool IsLegacyFvatInstalled()
		{
			try
			{
				using (var root = Registry.ClassesRoot)
				{
					// Any one of the three keys is enough to report an installation.
					if (root.OpenSubKey(".fkt") != null) return true;
					if (root.OpenSubKey("FakturaVAT.Document") != null) return true;
					if (root.OpenSubKey(@"Applications\fvat.exe") != null) return true;
				}
			}
			catch
			{
				// ignore registry access issues
			}
			return false;
		}

		public static bool IsImportCompleted()
		{
			try
			{
				using (var key = Registry.CurrentUser.OpenSubKey(ImportStateKey))
				{
					// A missing key or value falls back to 0, so only a stored 1 counts as
					// completed.
					int v = Convert.ToInt32(key?.GetValue(ImportDoneValue) ?? 0);
					return v == 1;
				}
			}
			catch
			{
				return false;
			}
		}

		public static void MarkImportCompleted()
		{
			try
			{
				using (var key = Registry.CurrentUser.CreateSubKey(ImportStateKey))
				{
					key?.SetValue(ImportDoneValue, 1, RegistryValueKind.DWord);
				}
			}
			catch
			{
				// ignore persistence failures
			}
		}
	}
}
