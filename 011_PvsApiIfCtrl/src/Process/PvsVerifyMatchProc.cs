/*
 * Compares a captured vein sample with an enrolled one through the native BioAPI_VerifyMatch call.
 * Start checks that both streams are readable and at least one header long, then converts each
 * into a BIR struct with VeinData2BIR. It pins both structs and wraps their addresses in input
 * BIRs, runs the match with the requested level, and maps the native outcome to an authentication
 * or error code. It then frees the BIRs and pins and passes the achieved FAR back through score.
 */
namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.IO;

	/// <summary>
	/// PvsVerifyMatchProcクラス
	/// 照合処理管理クラス
	/// </summary>
	internal class PvsVerifyMatchProc : PvsProcess
	{
		/// <summary>
		/// BioAPI_VerifyMatch(BioAPI仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="MaxFARRequested">最大FAR(BIO_MAX_FAR_REQUESTED == 0)</param>
		/// <param name="MaxFRRRequested">最大FRR(BIO_MAX_FRR_REQUESTED == NULL)</param>
		/// <param name="FARPrecedence">FAR,FRR優先設定(BIO_FAR_PRECEDENCE_VALUE == 0)</param>
		/// <param name="ProcessedBIR">照合対象(キャプチャ)データ</param>
		/// <param name="StoredTemplate">照合元(登録)データ</param>
		/// <param name="AdaptedBIR">処理された(照合)データへのポインタ(NULL)</param>
		/// <param name="Result">照合データのハンドル</param>
		/// <param name="FARAchieved">FAR値格納変数</param>
		/// <param name="FRRAchieved">FRR値格納変数</param>
		/// <param name="Payload">ペイロードへのポインタ(NULL)</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_VerifyMatch")]
		private static extern uint BioAPI_VerifyMatch(uint ModuleHandle, System.IntPtr MaxFARRequested, ref System.Int32 MaxFRRRequested, ref System.UInt32 FARPrecedence, ref PvsApiIfBioAPIInputBir ProcessedBIR, ref PvsApiIfBioAPIInputBir StoredTemplate, System.IntPtr AdaptedBIR, ref uint Result, ref System.Int32 FARAchieved, System.IntPtr FRRAchieved, System.IntPtr Payload);
		
		/// <summary>
		///  照合処理実行
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="level">照合レベル値</param>
		/// <param name="captureData">認証データ</param>
		/// <param name="enrollData">登録データ</param>
		/// <param name="score">DIT格納変数</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, int level, ref MemoryStream captureData, ref MemoryStream enrollData, ref int score, ref PvsErrorInfo errorInfo)
		{
			//Check Arguments
			if(captureData == null || captureData.CanRead == false || PVS_VEINDATA_HEADER_LENGTH > captureData.Length) {
				//ReadMemory NG
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			// The enrolled stream gets the same check: a stream shorter than
			// PVS_VEINDATA_HEADER_LENGTH is rejected before any conversion or allocation.
			if (enrollData == null || enrollData.CanRead == false || PVS_VEINDATA_HEADER_LENGTH > enrollData.Length) {
				//ReadMemory NG
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			//Copy VeinData to BIR Struct 
			PvsApiIfBioAPIBir birTemp = new PvsApiIfBioAPIBir();
			PvsApiIfBioAPIBir birStrd = new PvsApiIfBioAPIBir();
			// Only OutOfMemoryException is caught here and mapped to PVS_APIIF_ALLOC_ERR; nothing
			// is pinned yet, so there are no handles to release on this path.
			try {
				VeinData2BIR (captureData, ref birTemp);
				VeinData2BIR (enrollData, ref birStrd);
			} 
			catch (OutOfMemoryException) {
				//OutOfMemory (Not heap anything)
				FreeBir (birTemp);
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//BIO_INPUT_BIR Create
			PvsApiIfBioAPIInputBir processedBir = new PvsApiIfBioAPIInputBir();
			processedBir.Form = 3;
			// GCHandle.Alloc on a struct pins a boxed copy, so the native call sees birTemp as it
			// was at this point, at a fixed address for the whole call.
			GCHandle gBirTemp = GCHandle.Alloc(birTemp, GCHandleType.Pinned);
			processedBir.BIR = gBirTemp.AddrOfPinnedObject();

			PvsApiIfBioAPIInputBir storedBir = new PvsApiIfBioAPIInputBir();
			storedBir.Form = 3;
			GCHandle gBirSttd = GCHandle.Alloc(birStrd, GCHandleType.Pinned);
			storedBir.BIR = gBirSttd.AddrOfPinnedObject();

			//BioAPI_VerifyMatch Invoke
			uint farPrecedence = 0;
			uint matchResult = 0;
			int farAchieved = 0;
			// level goes in as the MaxFRRRequested argument; farAchieved is the only achieved
			// value read back, since the FRR, adapted BIR and payload pointers are null.
			uint rcApi = BioAPI_VerifyMatch(	handle,
												IntPtr.Zero,
												ref level,
												ref farPrecedence,
												ref processedBir,
												ref storedBir,
												IntPtr.Zero,
												ref matchResult,
												ref farAchieved,
												IntPtr.Zero,
												IntPtr.Zero);

			int result;
			if (rcApi == PvsBioAPITypes.PVS_APIIF_BIOAPI_OK) {
				// Any non-zero matchResult counts as a match.
				if(matchResult != 0 ) {
					result = PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK;
				}
				else {
					result = PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
				}
			}
			else {
				//verify error
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.BioAPI_VerifyMatch);
				// Only the cancel error level is told apart; every other failure becomes
				// PVS_APIIF_BIOAPI_ERR.
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel) {
					result = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else {
					result = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}

			//Free Memory
			FreeBir (birTemp);
			// Every outcome of the native call reaches this cleanup, so both BIRs and both pins
			// are released before returning.
			FreeBir (birStrd);
			gBirTemp.Free ();
			gBirSttd.Free ();

			//Set DIT Value
			score = farAchieved;

			// score is written even when result is an error code, so callers should check result
			// first.
			return result;
		}
	}
}
