#region Using


#endregion

namespace PvsApiIfCtrl
{
	/// <summary>
	/// The pvs sensor info.
	/// </summary>
	public class PvsSensorInfo
	{
		//Serial No
		private uint serialNo;
		//Sensor Unit No
		private string unitNo;

			/// <summary>
			/// Sent to the sensor's pre-profile call together with UnitNo.
			/// </summary>
			public uint SerialNo
			{
				get
				{
					return this.serialNo;
				}
				set
				{
					this.serialNo = value;
				}
			}
			/// <summary>
			/// Must be non-empty to select a unit; it is encoded as ASCII into at most 128 bytes.
			/// </summary>
			public string UnitNo
			{
				get
				{
					return this.unitNo;
				}
				set
				{
					this.unitNo = value;
				}
			}

	}
}
