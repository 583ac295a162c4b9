using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DShowNET.Device
{
	[ComVisible(false)]
    public class DsDevice : IDisposable 
	{
		public String Name;
		public IMoniker Mon;

		#region Public Functions

		/// <summary>
		/// Free used resources. This call will render the object useless.
		/// </summary>
		public void Dispose()
		{
			if (Mon != null)
			{
				Marshal.ReleaseComObject(Mon);
			}
			// Nulling the reference after release makes a second Dispose call do nothing instead
			// of releasing again.
			Mon = null;
		}
		#endregion
	}	//End of class DsDevice
}	//End of namespace DShowNET.Device
