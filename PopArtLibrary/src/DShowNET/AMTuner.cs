/*
 * Mirrors DirectShow analog tuner constants: an event code, combinable Flags for tuner modes, a
 * three-state signal strength with -1 meaning not available, and subchannel sentinels below zero.
 */
using System;
using System.Runtime.InteropServices;
#pragma warning disable 1591

namespace DShowNET
{
	#region Enumerations
	[ComVisible(false)]
	public enum AMTunerEventType
	{
		Changed = 1
	}

	[ComVisible(false), Flags]
	public enum AMTunerModeType
	{
	    Default = 0x0,
	    TV      = 0x1,
		FMRadio = 0x2,
		AMRadio = 0x4, 
		Dss     = 0x8,
	} // AMTunerModeType


	[ComVisible(false)]
	public enum AMTunerSignalStrength
	{
	    NA = -1,
		NoSignal = 0,
		SignalPresent = 1,
	} // AMTunerSignalStrength

	[ComVisible(false)]
	public enum AMTunerSubChannel
	{
		NoTune = -2,
		Default = -1,
	} // AMTunerSubChannel

	#endregion
} // namespace DShowNET
