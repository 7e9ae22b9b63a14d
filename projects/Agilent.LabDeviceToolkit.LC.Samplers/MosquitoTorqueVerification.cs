/*
 * Tool entry that maps the module type names in its constructor to the torque verification
 * control.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class MosquitoTorqueVerification : LCToolBase
	{
		public MosquitoTorqueVerification()
		{
			MapModuleTypeNamesToUserControl("7129|7157", typeof(MosquitoTorqueVerificationUI));
		}
	}
}
