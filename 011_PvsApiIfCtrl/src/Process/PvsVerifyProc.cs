namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Runtime.CompilerServices;
	using System.IO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// PvsVerifyProcクラス
	/// </summary>
	internal class PvsVerifyProc : PvsProcess
	{
		/// <summary>
		/// BioAPI_Verify(Manage message processing)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="MaxFARRequested">最大FAR(BIO_MAX_FAR_REQUESTED == 0)</param>
		/// <param name="MaxFRRRequested">最大FRR(BIO_MAX_FRR_REQUESTED == NULL)</param>
		/// <param name="FARPrecedence">FAR,FRR優先設定(BIO_FAR_PRECEDENCE_VALUE == 0)</param>
		/// <param name="StoredTemplate">照合元データ</param>
		/// <param name="AdaptedBIR">適用済みBIR(NULL)</param>
		/// <param name="Result">照合結果</param>
		/// <param name="FARAchieved">FAR値格納変数</param>
		/// <param name="FRRAchieved">FRR値格納変数</param>
		/// <param name="Payload">ペイロードへのポインタ(NULL)</param>
		/// <param name="Timeout">タイムアウト時間(0)</param>
		/// <param name="AuditData">監査データへのポインタ(NULL)</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_Verify")]
		private static extern uint BioAPI_Verify(uint ModuleHandle, System.IntPtr MaxFARRequested, ref System.Int32 MaxFRRRequested, ref System.UInt32 FARPrecedence, ref PvsApiIfBioAPIInputBir StoredTemplate, System.IntPtr AdaptedBIR, ref uint Result, ref System.Int32 FARAchieved, System.IntPtr FRRAchieved, System.IntPtr Payload, System.Int32 Timeout, System.IntPtr AuditData);
		
		/// <summary>
		/// 照合処理実行
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="level">照合レベル値</param>
		/// <param name="enrollData">登録データ(VeinData形式)</param>
		/// <param name="score">DIT格納変数</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, int level, ref MemoryStream enrollData, ref int score, ref PvsErrorInfo errorInfo) 
		{
			//Check Arguments
			if(enrollData == null || enrollData.CanRead == false || PVS_VEINDATA_HEADER_LENGTH > enrollData.Length) {
				//ReadMemory NG
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			//Copy VeinData to BIR Struct 
			PvsApiIfBioAPIBir birTemp = new PvsApiIfBioAPIBir();
			// Only the enrolled template goes in here; the sample is captured live inside
			// BioAPI_Verify, unlike VerifyMatch, which takes both as data.
			try {
				VeinData2BIR (enrollData, ref birTemp);
			} 
			catch (OutOfMemoryException) {
				//OutOfMemory (Not heap anything)
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}
    
			//BIO_INPUT_BIR Create
			PvsApiIfBioAPIInputBir storedBir = new PvsApiIfBioAPIInputBir();
			// Form 3 passes the full BIR by pointer, and pinning keeps birTemp at a fixed address
			// for the whole call.
			storedBir.Form = 3;
			GCHandle gBirTemp = GCHandle.Alloc(birTemp, GCHandleType.Pinned);
			storedBir.BIR = gBirTemp.AddrOfPinnedObject();

			//BioAPI_Verify Invoke
			uint farPrecedence = 0;
			uint matchResult = 0;
			int farAchieved = 0;
			// The call passes level as MaxFRRRequested by reference, a timeout of 0, and null for
			// the adapted BIR, FRR, payload and audit data.
			uint rcApi = BioAPI_Verify(	handle,
										IntPtr.Zero,
										ref level,
										ref farPrecedence,
										ref storedBir,
										IntPtr.Zero,
										ref matchResult,
										ref farAchieved,
										IntPtr.Zero,
										IntPtr.Zero,
										0,
										IntPtr.Zero);

			// A non-zero matchResult gives 2 and zero gives 3; an error level of 1 gives 1 and
			// other errors give -3.
			int result;
			if (rcApi == PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				if(matchResult != 0 ) {
					result = PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK;
				}
				else {
					result = PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
				}
			}
			else {
				//verify error
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_Verify);
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel) {
					result = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else {
					result = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}

			//Free Memory
			FreeBir (birTemp);
			// The pinned handle is freed only after the native call has finished with the BIR
			// pointer.
			gBirTemp.Free();

			//Set DIT Value
			score = farAchieved;

			return result;
		}
	}
}
