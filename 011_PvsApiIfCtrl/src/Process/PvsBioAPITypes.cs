/*
 * Declares the fixed 24-byte memory image of a BioAPI BIR pointer structure and the numeric codes
 * exchanged with the native BioAPI layer. All the guidance codes except the registration-score
 * code share the upper half 0x0203. PvsApiIf's callback switches on most of them to pick a GUI
 * message. The score code 0x05000000 is matched on its top byte only, and the lower bits carry the
 * score. The purpose, input-form, population-type and pre-profile values are plain enumerations or
 * single-bit flags that can be ORed together. PvsApiIf gives its preset identify population the
 * type PVS_APIIF_ARRAY_TYPE.
 */
using System;
using System.Runtime.InteropServices;

namespace PvsApiIfCtrl.Process
{
    /// <summary>
    /// BioAPIのデータ
    /// </summary>
	
	[StructLayout(LayoutKind.Explicit, Size = 24)]
	internal class PvsApiIfBioAPIBirPtr
	{
		/// <summary>
		/// Header fills bytes 0 to 15, because the explicit offsets put the next field at 16. The
		/// whole class is fixed at 24 bytes, so marshalling always copies exactly that many bytes.
		/// </summary>
		[FieldOffset(0)]
		public PvsApiIfBioAPIBirHeader Header;
        /// <summary>
        /// Pointer to the biometric data block, read from offset 16. The explicit layout leaves
        /// exactly 4 bytes for it before Signature begins.
        /// </summary>
        [FieldOffset(16)]
        public IntPtr BiometricData;
        /// <summary>
        /// Signature occupies offsets 20 to 23 and ends exactly at the declared Size of 24. Adding
        /// or widening a field therefore means changing Size as well as the offsets.
        /// </summary>
        [FieldOffset(20)]
        public UInt32 Signature;
    }

    /// <summary>
    /// BioAPIデータ定義。
    /// </summary>
    internal class PvsBioAPITypes
    {
        #region 定数定義
        /// <summary>BioAPI 成功であることを示す結果</summary>
        public const uint PVS_APIIF_BIOAPI_OK = 0;

        #region ガイダンスメッセージ（BioAPI）
        /// <summary>生体情報採取開始</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_START = 0x02030000;
        /// <summary>不良な画像</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_BADIMAGE = 0x02030200;
        /// <summary>手がかざされていない</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_NO_HANDS = 0x02030201;
        /// <summary>動き大</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_MOVING = 0x02030203;
        /// <summary>情報量不足</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_LESSINFO = 0x02030204;
        /// <summary>手を左に</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_RIGHT = 0x02030205;
        /// <summary>手を右に</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_LEFT = 0x02030206;
        /// <summary>手を前に</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_DOWN = 0x02030207;
        /// <summary>手を後ろへ</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_UP = 0x02030208;
        /// <summary>遠い</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_FAR = 0x02030209;
        /// <summary>近い</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_NEAR = 0x0203020A;
        /// <summary>採取中</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_CAPTURING = 0x0203020B;
        /// <summary>手のひらを起こす</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_LEAN = 0x0203020C;
        /// <summary>上を向いています
        /// ⇒手のひらを下げる(java版)                      </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_PITCH_DOWN = 0x02030210;
        /// <summary>下を向いています
        /// ⇒手のひらを上げる(java版)                      </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_PITCH_UP = 0x02030211;
        /// <summary>左を向いています
        /// ⇒右回しに傾ける(java版)                        </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_ROLL_RIGHT = 0x02030212;
        /// <summary>右を向いています
        /// ⇒左回しに傾ける(java版)                        </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_ROLL_LEFT = 0x02030213;
        /// <summary>右側が下がっています
        /// ⇒上下を逆にして下さい(java版)                  </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_YAW_RIGHT = 0x02030214;
        /// <summary>左側が下がっています
        /// ⇒上下を逆にして下さい(java版)                  </summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_YAW_LEFT = 0x02030215;
        /// <summary>指の形がよくありません</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_CLOSE_FINGER = 0x02030216;
        /// <summary>もっと丸くしてください</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_ROUND = 0x02030217;
        /// <summary>照明調整時</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_ADJUST_LIGHT = 0x02030220;
        /// <summary>照明調整失敗時</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_ADJUST_NG = 0x02030221;
        /// <summary>認証処理中</summary>
        public const uint PVS_APIIF_NOTIFY_CAP_GUID_PHASE_END = 0x02030300;
        /// <summary>登録支援スコアメッセージ</summary>
        public const uint PVS_APIIF_NOTIFY_REGIST_SCORE = 0x05000000;
        #endregion

        /// <summary>結果を返すアプリケーションの処理内容を示す値。検証目的（認証結果を取得）</summary>
        public const byte PVS_APIIF_PURPOSE_VERIFY = 1;

        /// <summary>結果を返すアプリケーションの処理内容を示す値。識別目的（識別結果を取得）</summary>
        public const byte PVS_APIIF_PURPOSE_IDENTIFY = 2;

        /// <summary>結果を返すアプリケーションの処理内容を示す値。登録目的</summary>
        public const byte PVS_APIIF_PURPOSE_ENROLL = 3;

        /// <summary>結果を返すアプリケーションの処理内容を示す値。検証目的設定と同時に登録目的指定（認証結果のみ取得）</summary>
        public const byte PVS_APIIF_PURPOSE_ENROLL_FOR_VERIFICATION_ONLY = 4;

        /// <summary>結果を返すアプリケーションの処理内容を示す値。識別目的設定と同時に登録目的指定（認証結果のみ取得）</summary>
        public const byte PVS_APIIF_PURPOSE_ENROLL_FOR_IDENTIFICATION_ONLY = 5;

        /// <summary>結果を返すアプリケーションの処理内容を示す値。解析目的</summary>
        public const byte PVS_APIIF_PURPOSE_AUDIT = 6;

        /// <summary>BioAPIのハンドルが無効であることを示す値.</summary>
	    public const uint PVS_APIIF_BIOAPI_INVALID_HANDLE = 0;

        /// <summary>PVS_APIIF_BIOAPI_FALSE（低照明フラグ）：LOW_BRIGHTNESSに
        /// 対する真偽値：0 (FALSE)：照明調整済み</summary>
        public const uint PVS_APIIF_BIOAPI_FALSE = 0;

        /// <summary>データベースIDによる取り込み</summary>
        public const byte PVS_APIIF_DATABASE_ID_INPUT = 1;

        /// <summary>BIRハンドルによる取り込み</summary>
        public const byte PVS_APIIF_BIR_HANDLE_INPUT = 2;

        /// <summary>BIR電文による取り込み</summary>
        public const byte PVS_APIIF_FULLBIR_INPUT = 3;

        /// <summary>データベース型</summary>
        public const byte PVS_APIIF_DB_TYPE = 1;

        /// <summary>配列型</summary>
        public const byte PVS_APIIF_ARRAY_TYPE = 2;

        /// <summary>プリセット同定時の配列型</summary>
        public const byte PVS_APIIF_PRESET_ARRAY_TYPE = 3;

        /// <summary>同定センサーフラグ(bit0)</summary>
        public const uint PVS_APIIF_PRE_PROFILE_IDENTIFYSENSOR = 0x00000001;

        /// <summary>秘密鍵暗号 AES256bit使用フラグ(bit1)</summary>
        public const uint PVS_APIIF_PRE_PROFILE_SENSOR_AES256 = 0x00000002;
        #endregion
    }
}
