namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.IO;

	/// <summary>
	/// PvsEnrollProcクラス
	/// 登録処理管理クラス
	/// </summary>
	internal class PvsEnrollProc : PvsProcess
	{
		/// <summary>
		/// BioAPI_Enroll(BioAPI仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="Purpose">用途(Enroll == 1)</param>
		/// <param name="StoredTemplate">格納照合データへのポインタ(NULL)</param>
		/// <param name="NewTemplate">照合データのハンドル</param>
		/// <param name="Payload">ペイロードへのポインタ(NULL)</param>
		/// <param name="Timeout">タイムアウト時間(0)</param>
		/// <param name="AuditData">監査データへのポインタ(NULL)</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_Enroll")]
		private static extern System.UInt32 BioAPI_Enroll(System.UInt32 ModuleHandle, byte Purpose, System.IntPtr StoredTemplate, ref System.Int32 NewTemplate, System.IntPtr Payload, System.Int32 Timeout, System.IntPtr AuditData);
		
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
		/// 登録処理開始
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="enrollData">登録データ格納変数</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, ref MemoryStream enrollData, ref PvsErrorInfo errorInfo)
		{
			//Check Arguments
			if(enrollData == null || enrollData.CanWrite == false) {
				//WorkMemory NG
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			//BioAPI_Enroll Invoke
			int newTemplate = 0;			//Initialize BIR handle value
			// Purpose 1 selects enrollment; the three null pointers mean no stored template,
			// payload or audit data is passed, and a timeout of 0 is always used here.
			uint rcApi = BioAPI_Enroll (handle,
				1,											//from [BioAPI/include/bioapi.h]
				IntPtr.Zero,								//call from Application, so variable =  NULL
				ref newTemplate,							//call from Application, so variable pointer
				IntPtr.Zero,								//call from Application, so variable =  NULL
				0,											//Although it can change from BioAPI specification, this system is 0fixation in use
				IntPtr.Zero);								//call from Application, so variable =  NULL

			// Any non-OK code is translated through GetErrorInfo; error level 1 maps to result 1
			// and every other level to -3, so callers can tell the two classes apart.
			if (rcApi != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				//Error
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_Enroll);
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel) {
					return PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else {
					return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}
			
			//Enroll Succeeded
			PvsApiIfBioAPIBirPtr birTemp = new PvsApiIfBioAPIBirPtr();
			// The handle returned by BioAPI_Enroll refers to framework-owned data; the record must
			// be fetched before it can be copied into the managed stream.
			uint rc = BioAPI_GetBIRFromHandle (handle, newTemplate, ref birTemp);
			if (rc != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				//not data acquisition
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_GetBIRFromHandle);
				// The BIR handle was allocated by the successful enroll, so it is released even
				// when fetching its data fails.
				BioAPI_FreeBIRHandle (handle, newTemplate);
				return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
			} 
			
			// Each exit after a successful enroll frees newTemplate exactly once: here, on the
			// NotSupportedException path, or at the end.
			try {
				//Coding
				BIR2VeinData (birTemp, ref enrollData);
			} 
			catch (NotSupportedException) {
				// A NotSupportedException from writing into the stream is reported as -2, the same
				// code used for an unwritable stream.
				BioAPI_FreeBIRHandle (handle, newTemplate);
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			
			// Release happens only after BIR2VeinData has copied the record, since the handle owns
			// that data.
			BioAPI_FreeBIRHandle (handle, newTemplate);
			return 0;
		}
	}
}
