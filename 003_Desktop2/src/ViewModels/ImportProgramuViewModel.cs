using System.Collections.ObjectModel;
using Desktop2.Helpers;

namespace Desktop2.ViewModels
{
	/// <summary>
	/// Jedna pozycja w combo wyboru wersji starego programu.
	/// </summary>
	public sealed class LegacyVersionOption
	{
		public int Year { get; set; }
		public LegacyProgramVariant Variant { get; set; }
		public string DisplayName { get; set; }
		public bool IsDetected { get; set; }
		public string InstallPath { get; set; }
	}

	/// <summary>
	/// Postęp importu — emituje do UI pozycję listy i procent ukończenia.
	/// </summary>
	public sealed class ImportProgressInfo
	{
		/// <summary>
		/// Current out of Total gives the completion share, for example 3 of 12 is 25%, and a Total
		/// of 0 leaves it undefined.
		/// </summary>
		public int Current { get; set; }
		public int Total { get; set; }
		public string Message { get; set; }
		public bool IsError { get; set; }
	}

	public sealed class ImportRunResult
	{
		public int ImportedModules { get; set; }
		/// <summary>
		/// Both lists are get-only and start empty, so callers add to them and never replace them.
		/// </summary>
		public Collection<string> Skipped { get; } = new Collection<string>();
		public Collection<string> Errors { get; } = new Collection<string>();
		public bool Cancelled { get; set; }
	}
}
