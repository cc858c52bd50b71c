namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// PvsPresetIdentifyPopulationProcクラス
	/// PvsPresetIdentifyPopulationProc処理管理クラス
	/// </summary>
	internal class PvsPresetIdentifyPopulationProc : PvsProcess
	{
		/// <summary>
		/// PvAPI_PresetIdentifyPopulation(EIMO仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="Population">認証対象母集団</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="PvAPI_PresetIdentifyPopulation")]
		private static extern uint PvAPI_PresetIdentifyPopulation(uint ModuleHandle, ref PvsApiIfBioAPIIdentifyPopulation Population);
		
		/// <summary>
		/// PvsPresetIdentifyPopulation処理開始
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="enrollDataList">認証対象の登録データの配列</param>
		/// <param name="presetPopulation">現在のPreset母集団</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, ref ArrayList enrollDataList, ref PvsApiIfBioAPIIdentifyPopulation presetPopulation, ref PvsErrorInfo errorInfo)
		{
			// A new population is built first so the current preset is left untouched if
			// conversion or the native call fails.
			PvsApiIfBioAPIIdentifyPopulation Population = new PvsApiIfBioAPIIdentifyPopulation();
			
			// Conversion processing (Start in above-mentioned structure)
			int resultVein2Population = VeinDataList2Population (ref enrollDataList, ref Population);
			// A conversion failure code is passed through unchanged, and errorInfo is not updated
			// in that case.
			if (resultVein2Population != 0)
			{
				return resultVein2Population;
			}
			
			// Invoke PvAPI_PresetIdentifyPopulation
			uint rcApi = PvAPI_PresetIdentifyPopulation (handle, ref Population);
			if (rcApi != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK)
			{
				// Error
				FreePopulation (ref Population);
				// The freshly built population is freed before the error is examined, so nothing
				// leaks on failure and the old preset stays in use.
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.PvAPI_PresetIdentifyPopulation);
				
				// The execution method of framework IF is inconsistent
				// Happens when PvAPI_PresetIdentifyPopulation is called when BioAPI_Verify or BioAPI_Identify is running
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel)
				{
					return PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else
				{
					return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}

			// Update
			FreePopulation (ref presetPopulation);
			// The old preset is freed only after the new one is accepted, then replaced, so
			// presetPopulation always holds the set last accepted by the framework.
			presetPopulation = Population;
			return 0;
		}
	}
}
