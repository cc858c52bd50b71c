namespace PvsApiIfCtrl.Process
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// PvsSenseProcクラス
	/// 検知処理管理クラス
	/// </summary>
	internal class PvsSenseProc : PvsProcess
	{
		/// <summary>
		/// PvAPI_Sense(EIMO仕様)
		/// </summary>
		/// <param name="ModuleHandle">モジュールハンドル</param>
		/// <param name="Timeout">タイムアウト時間[ms]</param>
		/// <param name="Interval">間隔[ms](default:250ms)</param>
		/// <param name="CheckRetryInterval">指と認識される間隔[ms](default:500ms)</param>
		/// <param name="CheckRetryCount">指と認識となる検知開始からの回数(default:3回)</param>
		/// <returns>0(成功), !0(失敗)</returns>
		[DllImport("PvFw.dll", EntryPoint="PvAPI_Sense")]
		private static extern uint PvAPI_Sense(uint ModuleHandle, System.UInt32 Timeout, System.UInt32 Interval, System.UInt32 CheckRetryInterval, System.UInt32 CheckRetryCount);

		/// <summary>
		/// 検知処理開始
		/// </summary>
		/// <param name="handle">モジュールハンドル値</param>
		/// <param name="timeout">タイムアウト</param>
		/// <param name="interval">インターバル</param>
		/// <param name="retryInterval">リトライインターバル</param>
		/// <param name="retryCount">リトライ回数</param>
		/// <param name="errorInfo">エラー情報</param>
		/// <returns>処理結果</returns>
		public int Start(uint handle, uint timeout, uint interval, uint retryInterval, uint retryCount, ref PvsErrorInfo errorInfo)
		{
			//PvAPI_Sense Invoke
			uint rcApi = PvAPI_Sense(handle, timeout, interval, retryInterval, retryCount);
			
			// Error level 1 returns 1; a level other than 1 with detail 33816577 returns 4; every
			// other failure returns -3.
			if (rcApi != PvsBioAPITypes.PVS_APIIF_BIOAPI_OK)
			{
				//Error
				errorInfo = GetErrorInfo (PvsApiIfBioAPICode.PvAPI_Sense);
				
				// Under verification
				// Unexpected stop in framework side in time-out case  of 180sec undetached detection
				if (PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel)
				{
					// Level 1 is checked before the detail code, so a level-1 error carrying
					// detail 33816577 still yields 1, not 4.
					return PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else {
					//Session Aborted Because of %1
					if (PvsApiIfTypes.PVS_APIIF_ERROR_DETAIL_TIMEOUT == errorInfo.ErrorDetail) 
					{
						// The existing comment ties this detail value to an aborted session, which
						// is reported separately from general failures as 4.
						return PvsApiIfTypes.PVS_APIIF_TIMEOUT;
					} 
					else 
					{
						return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
					}
				}
			}
			return 0;
		}
	}
}
