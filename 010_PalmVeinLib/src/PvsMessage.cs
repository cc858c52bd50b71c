/*
 * Groups numeric codes as unsigned constants (function types, component types and error codes) and
 * has no behavior of its own.
 */
namespace PalmVein_Lib
{
	internal sealed class PvsMessage
    {
		//機能種別
		public const uint PVS_FUNC_TYPE_INIT = 1;
		/// <summary>
		/// The values are neither consecutive nor in declaration order: END is 7 while CANCEL is 8.
		/// </summary>
		public const uint PVS_FUNC_TYPE_ENROLL = 3;
		public const uint PVS_FUNC_TYPE_VERIFY = 5;
		public const uint PVS_FUNC_TYPE_IDENTIFY = 6;
		public const uint PVS_FUNC_TYPE_CANCEL = 8;
		public const uint PVS_FUNC_TYPE_END = 7;

		//コンポーネント種別
		public const uint PVS_COMP_TYPE_SCREEN = 1;
		public const uint PVS_COMP_TYPE_WRAPPER = 3;
		public const uint PVS_COMP_TYPE_LIB = 4;

		//エラーコード
		public const uint PVS_ERROR_CODE_LOGO_OPEN = 8192 + 8;
		/// <summary>
		/// Each error code is a base plus an offset, so LOGO_OPEN is 8192 + 8 = 8200; the data
		/// codes use base 12288 and the last two use 16384.
		/// </summary>
		public const uint PVS_ERROR_CODE_LOGO_READ = 8192 + 9;
		public const uint PVS_ERROR_CODE_LOGO_CLOSE = 8192 + 10;
		public const uint PVS_ERROR_CODE_DATA_READ_OPEN = 12288 + 6;
		public const uint PVS_ERROR_CODE_DATA_WRITE_OPEN = 12288 + 7;
		public const uint PVS_ERROR_CODE_DATA_CLOSE = 12288 + 8;
		public const uint PVS_ERROR_CODE_DATA_READ = 12288 + 9;
		public const uint PVS_ERROR_CODE_DATA_WRITE = 12288 + 10;
		public const uint PVS_ERROR_CODE_PALAM = 16384 + 0;
		public const uint PVS_ERROR_CODE_ALLOC = 16384 + 1;
    }
}
