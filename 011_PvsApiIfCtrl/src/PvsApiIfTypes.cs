namespace PvsApiIfCtrl
{
    /// <summary>
    /// PalmSecure APIインターフェースデータ
    /// </summary>
	public class PvsApiIfTypes
    {
        #region 定数定義
        /// <summary>成功</summary>
		public const int PVS_APIIF_OK = 0;

        /// <summary>キャンセル</summary>
        public const int PVS_APIIF_CANCEL = 1;

        /// <summary>認証成功</summary>
        public const int PVS_APIIF_AUTHENTICATION_OK = 2;

        /// <summary>認証失敗</summary>
        public const int PVS_APIIF_AUTHENTICATION_NG = 3;

        /// <summary>タイムアウト</summary>
        public const int PVS_APIIF_TIMEOUT = 4;

        /// <summary>内部でメモリ確保失敗したことを示すエラーフラグ</summary>
		public const int PVS_APIIF_ALLOC_ERR = -1;

        /// <summary>不正パラメータのエラーフラグ</summary>
		public const int PVS_APIIF_PARAM_ERR = -2;

        /// <summary>Sensor Kit 異常発生のエラーフラグ</summary>
		public const int PVS_APIIF_BIOAPI_ERR = -3;

        //----- 登録支援スコア-----
        /// <summary>登録支援スコア：無効</summary>
        public const int PVS_APIIF_INVALID_REGIST_SCORE = 0;

        /// <summary>登録支援スコア：品質１</summary>
        public const int PVS_APIIF_REGIST_SCORE_QUALITY_1 = 1;

        /// <summary>登録支援スコア：品質２</summary>
        public const int PVS_APIIF_REGIST_SCORE_QUALITY_2 = 2;

        /// <summary>登録支援スコア：品質３</summary>
        public const int PVS_APIIF_REGIST_SCORE_QUALITY_3 = 3;

        //---------エラーフラグ---------
        /// <summary>エラーフラグ。正常</summary>
        public const uint PVS_APIIF_ERROR_LEVEL_NORMAL = 0;

        /// <summary>エラーフラグ。キャンセル</summary>
        public const uint PVS_APIIF_ERROR_LEVEL_CANCEL = 1;

        /// <summary>エラーフラグ。エラー</summary>
		public const uint PVS_APIIF_ERROR_LEVEL_ERROR = 2;

        /// <summary>エラーフラグ。処理失敗</summary>
        public const uint PVS_APIIF_ERROR_LEVEL_FAILED = 3;

        /// <summary>エラーコード。デバイスエラー</summary>
        public const uint PVS_APIIF_ERROR_CODE_DEVICE = 1;

        /// <summary>エラーコード。リソースエラー</summary>
        public const uint PVS_APIIF_ERROR_CODE_RESOURCE = 2;

        /// <summary>エラーコード。ユーザエラー</summary>
        public const uint PVS_APIIF_ERROR_CODE_USER = 3;

        /// <summary>エラーコード。その他</summary>
        public const uint PVS_APIIF_ERROR_CODE_OTHER = 4;

        /// <summary>温度エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_TEMPERATURE = 0x02010001;

        /// <summary>デバイスがオフの状態</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_DEVICE_OFF = 0x02010002;

        /// <summary>未接続</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_NO_DEVICE = 0x02010003;

        /// <summary>パラメータエラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_PARAMETER = 0x02030001;

        /// <summary>シーケンスエラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_SEQUENCE = 0x02030002;

        /// <summary>認証データ不正エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_AUTHENTICATE = 0x02030003;

        /// <summary>UUID不正エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_UUID = 0x02030004;

        /// <summary>ハンドル不正エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_HANDLE = 0x02030005;

        /// <summary>コールバック関数未登録エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_CALLBACK = 0x02030006;

        /// <summary>アタッチ数オーバー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_ATTACH_OVER = 0x02030007;

        /// <summary>同一スレッド上で複数回コール</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_MULTIPLE_CALLED = 0x02030008;

        /// <summary>BIR不正エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_BIR = 0x02030009;

        /// <summary>データ誤り</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_DATA_ERROR = 0x0203000A;

        /// <summary>タイムアウト</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_TIMEOUT = 0x02040001;

        /// <summary>キャンセル失敗</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_NOT_CANCELED = 0x02040002;

        /// <summary>INIファイル読込失敗：ファイルがなかった</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_ERROR_INI_FILE = 0x02040003;

        /// <summary>デバイスエラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_DEVICE_ERROR = 0x03010001;

        /// <summary>センサーアラーム</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_SENSOR_ALARM = 0x03010002;

        /// <summary>バッファ確保エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_MALLOC = 0x03020001;

        /// <summary>リソースの取得エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_RECOURCE_GET = 0x03020002;

        /// <summary>リソースの解放エラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_RECOURCE_CTRL = 0x03020003;

        /// <summary>データ抽出範囲を超えた</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_BAD_AREA = 0x03030001;

        /// <summary>コールバックエラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_CALLBACK_ERROR = 0x03030002;

        /// <summary>BSPで定義されていないエラー</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_INTERNAL_ERROR = 0x03040001;

        /// <summary>INIファイル読込失敗：アクセス権がなかった</summary>
        public const uint PVS_APIIF_ERROR_DETAIL_FAILED_INI_FILE = 0x03040002;

        /// <summary>エラーモジュールIF部</summary>
        public const uint PVS_APIIF_ERROR_MODULE_IF = 1;

        /// <summary>エラーモジュールライブラリ部</summary>
        public const uint PVS_APIIF_ERROR_MODULE_LIBRARY = 2;

        //---------コールバック関数のパラメータ（画面表示の状態フラグ）---------
        /// <summary>コールバック関数第２引数：シルエットイメージが利用可能であることを示す値</summary>
        public const uint PVS_APIIF_SAMPLE_AVAILABLE = 0x00000001;

        /// <summary>コールバック関数第２引数：BioAPIガイダンスメッセージが設定されていることを示す値</summary>
        public const uint PVS_APIIF_MESSAGE_PROVIDED = 0x00000002;

        /// <summary>引数の値はコールバック関数第２引数：個体認証処理の進行状況を示しています</summary>
        public const uint PVS_APIIF_PROGRESS_PROVIDED = 0x00000004;

        /// <summary>
		/// 照合強度：通常
		/// </summary>
		public const int PVS_APIIF_MATCHING_LEVEL_NORMAL = 0;

        /// <summary>
        /// 照合強度：最高強度
        /// </summary>
        public const int PVS_APIIF_MATCHING_LEVEL_HIGHEST = 1;

        /// <summary>
        /// 照合強度：高
        /// </summary>
        public const int PVS_APIIF_MATCHING_LEVEL_HIGH = 2;

        /// <summary>
        /// 照合強度：低
        /// </summary>
        public const int PVS_APIIF_MATCHING_LEVEL_LOW = 3;

        /// <summary>
        /// 照合強度：最低強度
        /// </summary>
        public const int PVS_APIIF_MATCHING_LEVEL_LOWEST = 4;

        //---------プロファイルフラグ---------
        /// <summary>センサ方向を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_SENSOR_DIRECTION = 0x00000002;

        /// <summary>登録データ形式を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_REGIST_DATA_TYPE = 0x00000004;

        /// <summary>照合データ形式を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_MATCH_EXTRACT_KIND = 0x00000008;

        /// <summary>カード情報を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_CARD_INFO = 0x00000009;

        /// <summary>限定照合専用CR情報を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_CR_INFO = 0x0000000A;

        /// <summary>同定方式を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_IDENTIFY_MODE = 0x0000000B;

        /// <summary>登録データ保存形式を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_ENROLL_INDEX_MODE = 0x0000000D;

        /// <summary>登録データ形式を設定するプロファイルフラグ（create_templateデータ）</summary>
        public const uint PVS_APIIF_PROFILE_REGIST_EXTRACT_KIND = 0x0000000F;

        /// <summary>ガイダンス表示方法を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_GUIDE_MODE = 0x00000011;
        
        /// <summary>登録支援スコア通知を設定するプロファイルフラグ</summary>
        public const uint PVS_APIIF_PROFILE_SCORE_NOTIFICATIONS = 0x00000014;

        //---------プロファイル情報---------
        /// <summary>センサ方向：０度</summary>
        public const uint PVS_APIIF_PROFILE_SENSOR_DIRECTION_0 = 0x00000000;

        /// <summary>センサ方向：９０度</summary>
        public const uint PVS_APIIF_PROFILE_SENSOR_DIRECTION_90 = 0x00000001;

        /// <summary>センサ方向：１８０度</summary>
        public const uint PVS_APIIF_PROFILE_SENSOR_DIRECTION_180 = 0x00000002;

        /// <summary>センサ方向：２７０度</summary>
        public const uint PVS_APIIF_PROFILE_SENSOR_DIRECTION_270 = 0x00000003;

        /// <summary>登録データ形式：登録データ形式２圧縮無し</summary>
        public const uint PVS_APIIF_PROFILE_REGIST_DATA_TYPE_NO_COMPRESS_2 = 0x00000001;

        /// <summary>登録データ形式：登録データ形式２</summary>
        public const uint PVS_APIIF_PROFILE_REGIST_DATA_TYPE_COMPRESS_2 = 0x00000003;

        /// <summary>照合データ形式：照合データ形式２</summary>
        public const uint PVS_APIIF_PROFILE_EXTRACT_KIND_2 = 0x00000001;

        /// <summary>限定照合専用CR情報の形式：形式２</summary>
        public const uint PVS_APIIF_PROFILE_CR_KIND_2 = 0x00000002;

        /// <summary>限定照合専用CR情報の形式：形式３</summary>
        public const uint PVS_APIIF_PROFILE_CR_KIND_3 = 0x00000003;

        /// <summary>同定方式：旧互換モード</summary>
        public const uint PVS_APIIF_PROFILE_IDENTIFY_MODE_OLDCOMPATIBLE = 0x00000000;

        /// <summary>同定方式：インデックスモード２</summary>
        public const uint PVS_APIIF_PROFILE_IDENTIFY_MODE_INDEX_2 = 0x00000002;
        
        /// <summary>ガイダンス表示方法：ガイダンス無し</summary>
        public const uint PVS_APIIF_PROFILE_GUIDE_MODE_NO_GUIDE = 0x00000000;
        
        /// <summary>ガイダンス表示方法：ガイダンス有り</summary>
        public const uint PVS_APIIF_PROFILE_GUIDE_MODE_GUIDE = 0x00000001;
        
        /// <summary>登録データ保存形式：インデックスモード１</summary>
        public const uint PVS_APIIF_PROFILE_INDEX_MODE_1 = 0x00000001;

        /// <summary>登録データ保存形式：インデックスモード２</summary>
        public const uint PVS_APIIF_PROFILE_INDEX_MODE_2 = 0x00000002;

        /// <summary>登録支援スコア通知情報:通知しない</summary>
        public const uint PVS_APIIF_PROFILE_SCORE_NOTIFICATIONS_OFF = 0x00000000;

        /// <summary>登録支援スコア通知情報:通知する</summary>
        public const uint PVS_APIIF_PROFILE_SCORE_NOTIFICATIONS_ON = 0x00000001;
        #endregion
    }
}
