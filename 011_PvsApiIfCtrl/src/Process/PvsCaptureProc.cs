namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Runtime.CompilerServices;
	using System.IO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// PvsCaptureProcクラス
	/// キャプチャー処理管理クラス
	/// </summary>
	internal class PvsCaptureProc : PvsProcess
	{
		/// <summary>
		/// BioAPI_Capture(BioAPI仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="Purpose">用途(1)</param>
		/// <param name="NewTemplate">照合データのハンドル</param>
		/// <param name="Timeout">タイムアウト時間(0)</param>
		/// <param name="AuditData">監査データへのポインタ(NULL)</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_Capture")]
		private static extern System.UInt32 BioAPI_Capture(System.UInt32 ModuleHandle, byte Purpose, ref Int32 NewTemplate, System.Int32 Timeout, System.IntPtr AuditData);

		/// <summary>
		/// BioAPI_GetBIRFromHandle(BioAPI仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="BIRHandle">照合データハンドル</param>
		/// <param name="BIR">照合データ格納変数</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_GetBIRFromHandle")]
		private static extern uint BioAPI_GetBIRFromHandle(uint ModuleHandle, Int32 BIRHandle, ref PvsApiIfBioAPIBirPtr BIR);

		/// <summary>
		/// BioAPI_FreeBIRHandle(BioAPI仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="BIRHandle">照合データハンドル</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_FreeBIRHandle")]
		private static extern uint BioAPI_FreeBIRHandle(uint ModuleHandle, Int32 BIRHandle);

		/// <summary>
		/// キャプチャー処理開始
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="captureData">認証データ</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, ref MemoryStream captureData, ref PvsErrorInfo errorInfo)
		{
			//Check Arguments
			if(captureData == null || captureData.CanWrite == false) {
				//WorkMemory NG
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			//BioAPI_Capture Invoke
			int newTemplate = 0;							//Initialize BIR handle value
			// Purpose 1 and a timeout of 0 are passed to capture, with no audit data; newTemplate
			// receives the handle of the captured record.
			uint rcApi = BioAPI_Capture (handle,
				1,											//from [BioAPI/include/bioapi.h]
				ref newTemplate,							//call from Application, so variable pointer
				0,											//Although it can change from BioAPI specification, this system is 0fixation in use
				IntPtr.Zero);								//call from Application, so variable =  NULL

			// Error level 1 maps to 1 and all other levels to -3, matching the enroll path.
			if (rcApi != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				//Error
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_Capture);
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel) {
					return PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else {
					return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}
			
			//Capture Succeeded
			PvsApiIfBioAPIBirPtr birTemp = new PvsApiIfBioAPIBirPtr();
			// The captured record lives behind a framework handle and has to be fetched before it
			// is copied into captureData.
			uint rc = BioAPI_GetBIRFromHandle (handle, newTemplate, ref birTemp);
			if (rc != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				//not data acquisition
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_GetBIRFromHandle);
				// The capture handle is freed on this failure path too, because the capture itself
				// succeeded.
				BioAPI_FreeBIRHandle (handle, newTemplate);
				return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
			} 

			//Copy BIR Struct to VeinData (Byte Array)
			try {
				// This step writes the captured record into captureData, which was checked as
				// writable above.
				BIR2VeinData (birTemp, ref captureData);
			} 
			catch (NotSupportedException) {
				// Every exit after a successful capture frees newTemplate once; a
				// NotSupportedException from the copy is reported as -2.
				BioAPI_FreeBIRHandle (handle, newTemplate);
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			BioAPI_FreeBIRHandle (handle, newTemplate);
			return 0;
		}
	}
}
