/*
 * Defines two enums for describing file associations: a combinable set of bit flags that control
 * how a file type may be edited or shown, and a plain list of perceived content types.
 */
using System;

namespace FileAssociation
{
	/// <summary>
	/// Each member is a distinct single bit, so values combine with bitwise OR. None (0) means no
	/// flag is set.
	/// </summary>
	[Flags]
	public enum EditFlags : uint
	{
		None = 0,
		Exclude = 0x0001,
		Show = 0x0002,
		HasExtension = 0x0004,
		NoEdit = 0x0008,
		NoRemove = 0x0010,
		NoNewVerb = 0x0020,
		NoEditVerb = 0x0040,
		NoRemoveVerb = 0x0080,
		NoEditDesc = 0x0100,
		NoEditIcon = 0x0200,
		NoEditDflt = 0x0400,
		NoEditVerbCmd = 0x0800,
		NoEditVerbExe = 0x1000,
		NoDDE = 0x2000,
		NoEditMIME = 0x8000,
		OpenIsSafe = 0x10000,
		AlwaysUnsafe = 0x20000,
		AlwaysShowExtension = 0x40000,
		NoRecentDocuments = 0x100000,
	}

	/// <summary>
	/// This is not a flags enum, so its values run in sequence from None = 0 to System = 6 and are
	/// not meant to be combined.
	/// </summary>
	public enum PerceivedTypes
	{
		None,
		Image,
		Text,
		Audio,
		Video,
		Compressed,
		System,
	}
}
