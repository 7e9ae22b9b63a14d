namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// AR channel: analysis result records of a module.
	/// </summary>
	internal class LicopARChannel : LicopBaseChannel
	{
		public LicopARChannel(ILicopChannel licopChannel, int nChannelID)
			: base(licopChannel, nChannelID, true)
		{
		}

		protected override LCBaseData ProcessData(object oData)
		{
			LCAnalysisResultData oResult = new LCAnalysisResultData();
			CopyChannelInfo(oResult);
			oResult.CopyData(oData);
			return oResult;
		}
	}
}
