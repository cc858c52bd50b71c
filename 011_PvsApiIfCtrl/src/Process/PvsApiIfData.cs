using System;
using System.Runtime.InteropServices;

namespace PvsApiIfCtrl.Process
{
    #region Type-Definition

    /// <summary>
    /// GUIコールバック関数定義
    /// </summary>
    /// <param name="GuiStateCallbackCtx">GuiStateCallbackCtx</param>
    /// <param name="GuiState">GuiState</param>
    /// <param name="Response">Response</param>
    /// <param name="Message">Message</param>
    /// <param name="Progress">Progress</param>
    /// <param name="sampleBuffer">sampleBuffer</param>
    /// <returns></returns>
    internal delegate uint DelegateBioAPI(
        IntPtr GuiStateCallbackCtx, uint GuiState, byte Response, uint Message, byte Progress,
        IntPtr sampleBuffer);
    /// <summary>
    /// GUIコールバック関数 REMARKS:BioApiStreamingに使用
    /// </summary>
    /// <param name="guiStreamingCallbackCtx">guiStreamingCallbackCtx</param>
    /// <param name="sampleBuffer">sampleBuffer</param>
    /// <returns></returns>
    internal delegate uint DelegateBioApiStreaming(IntPtr guiStreamingCallbackCtx,IntPtr sampleBuffer);

    #endregion

    /// <summary>
    /// BioAPI_BIR
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x18)]
    internal struct PvsApiIfBioAPIBir
    {
        /// <summary>
        /// ヘッダ
        /// </summary>
        [FieldOffset(0)]
        public PvsApiIfBioAPIBirHeader Header;
        /// <summary>
        /// 生体データ
        /// </summary>
        [FieldOffset(16)]
        public IntPtr BiometricData;
        /// <summary>
        /// 署名
        /// </summary>
        [FieldOffset(20)]
        public uint Signature;
    }
    /// <summary>
    /// _BioAPI_BIR_ARRAY_POPULATION
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct PvsApiIfBioAPIBirArrayPopulation
    {
        /// <summary>
        /// 登録数
        /// </summary>
        [FieldOffset(0)]
        public uint NumberOfMembers;
        /// <summary>
        /// BIR配列
        /// </summary>
        [FieldOffset(4)]
        public IntPtr Members;
    }
    /// <summary>
    /// PvsApiIfBioAPIBirBiometricDataFormat
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct PvsApiIfBioAPIBirBiometricDataFormat
    {
        /// <summary>
        /// フォーマット提供元
        /// </summary>
        [FieldOffset(0x0)]
        public UInt16 FormatOwner;
        /// <summary>
        /// フォーマットID(Std:0xF049接合データ/PT:0x3001独自開発)
        /// </summary>
        [FieldOffset(0x2)]
        public UInt16 FormatID;
    }
    /// <summary>
    /// PvsApiIfBioAPIBirHeader
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x10)]
    internal struct PvsApiIfBioAPIBirHeader
    {
        /// <summary>
        /// データ長
        /// </summary>
        [FieldOffset(0x0)]
        public uint Length;
        /// <summary>
        /// ヘッダバージョン
        /// </summary>
        [FieldOffset(0x4)]
        public byte HeaderVersion;
        /// <summary>
        /// 生体データ属性
        /// </summary>
        [FieldOffset(0x5)]
        public byte Type;
        /// <summary>
        /// 生体データフォーマット情報
        /// </summary>
        [FieldOffset(0x6)]
        public PvsApiIfBioAPIBirBiometricDataFormat Format;
        /// <summary>
        /// 生体データ品質
        /// </summary>
        [FieldOffset(0x0A)]
        public sbyte Quality;
        /// <summary>
        /// 登録データ内のデータ属性
        /// </summary>
        [FieldOffset(0x0B)]
        public byte PurposeMask;
        /// <summary>
        /// 認証情報 未使用
        /// </summary>
        [FieldOffset(0x0C)]
        public uint FactorsMask;
    }
    /// <summary>
    /// BioAPI_CANDIDATE
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x10)]
    internal struct PvsApiIfBioAPICandidate
    {
        /// <summary>
        /// データ属性
        /// </summary>
        [FieldOffset(0)]
        public byte Type;
        /// <summary>
        /// DB内のインデックスデータ属性
        /// </summary>
        [FieldOffset(0x4)]
        public IntPtr BIRInDataBase;
        /// <summary>
        /// BIRポインタ
        /// </summary>
        [FieldOffset(0x4)]
        public IntPtr BIRInArray;
        /// <summary>
        /// 認証成功時FARを格納する
        /// </summary>
        [FieldOffset(0x8)]
        public int FARAchieved;
        /// <summary>
        /// FRR
        /// </summary>
        [FieldOffset(0xC)]
        public int FRRAchieved;
    }
    /// <summary>
    /// _PGUI_Structバイナリデータ定義
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x08)]
    internal struct PvsApiIfBioAPIData
    {
        /// <summary>
        /// データ長
        /// </summary>
        [FieldOffset(0x0)]
        public UInt32 Length;
        /// <summary>
        /// データポインタ
        /// </summary>
        [FieldOffset(0x4)]
        public IntPtr Data;
    }
    /// <summary>
    /// BioAPI_GUI_BITMAP
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x0C)]
    internal struct PvsApiIfBioAPIGuiBitmap
    {
        /// <summary>
        /// 幅
        /// </summary>
        [FieldOffset(0x0)]
        public uint Width;
        /// <summary>
        /// 高さ
        /// </summary>
        [FieldOffset(0x4)]
        public uint Height;
        /// <summary>
        /// 画像データ
        /// </summary>
        [FieldOffset(0x8)]
        public IntPtr Bitmap;       //Pvs中継データ
    }
    /// <summary>
    /// BioAPI_IDENTIFY_POPULATION
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct PvsApiIfBioAPIIdentifyPopulation
    {
        /// <summary>
        /// BioAPI_IDENTIFY_POPULATION_TYPE
        /// </summary>
        [FieldOffset(0)]
        public byte Type;
        /// <summary>
        /// 所定のDBのインデックス
        /// </summary>
        [FieldOffset(4)]
        public IntPtr BIRDataBase;
        /// <summary>
        /// BIR配列
        /// </summary>
        [FieldOffset(4)]
        public IntPtr BIRArray;
    }
    /// <summary>
    /// 構造体名:BioAPI_INPUT_BIR
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct PvsApiIfBioAPIInputBir
    {
        /// <summary>
        /// 入力データ形式
        /// </summary>
        [FieldOffset(0)]
        public byte Form;
        /// <summary>
        /// 生体データ属性 Form = BioAPI_BIR_IN_DATABASE
        /// </summary>
        [FieldOffset(4)]
        public IntPtr BIRinDb;
        /// <summary>
        /// 生体データ属性 Form = BioAPI_BIR_INBSP
        /// </summary>
        [FieldOffset(4)]
        public IntPtr BIRinBSP;
        /// <summary>
        /// 生体データ属性 Form = BIOAPI_FULLBIR_INPUT
        /// </summary>
        [FieldOffset(4)]
        public IntPtr BIR;
    }
    /// <summary>
    /// PVAPI_ERRORINFO
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x40)]
    internal struct PvsApiIfPvApiErrorInfo
    {
        /// <summary>
        /// エラーレベル
        /// </summary>
        [FieldOffset(0x00)]
        public uint ErrorLevel;
        /// <summary>
        /// エラーコード
        /// </summary>
        [FieldOffset(0x04)]
        public uint ErrorCode;
        /// <summary>
        /// エラー発生箇所
        /// </summary>
        [FieldOffset(0x08)]
        public uint ErrorDetail;
        /// <summary>
        /// エラー発生モジュール
        /// </summary>
        [FieldOffset(0x0C)]
        public uint ErrorModule;
        /// <summary>
        /// エラー詳細値1
        /// </summary>
        [FieldOffset(0x10)]
        public uint ErrorOptional1;
        /// <summary>
        /// エラー詳細値2
        /// </summary>
        [FieldOffset(0x14)]
        public uint ErrorOptional2;
        /// <summary>
        /// 処理完了フラグ
        /// </summary>
        [FieldOffset(0x18)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] APIInfo;
        /// <summary>
        /// エラー発生時の戻り値1
        /// </summary>
        [FieldOffset(0x28)]
        public uint ErrorInfo1;
        /// <summary>
        /// エラー発生時の戻り値2
        /// </summary>
        [FieldOffset(0x2C)]
        public uint ErrorInfo2;
        /// <summary>
        /// エラー発生時の戻り値3
        /// </summary>
        [FieldOffset(0x30)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] ErrorInfo3;
    }
    /// <summary>
    /// PVAPI_SENSOR_INFO
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 0x8C)]
    internal struct PvsApiIfSensorInfo
    {
        /// <summary>
        /// センサのシリアル番号
        /// </summary>
        [FieldOffset(0x00)]
        public uint SerialNo;
        /// <summary>
        /// センサ機器ID
        /// </summary>
        [FieldOffset((0x04))]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] UnitNo;
        /// <summary>
        /// リザーブ1
        /// </summary>
        [FieldOffset(0x84)]
        public uint Reserve1;
        /// <summary>
        /// リザーブ2
        /// </summary>
        [FieldOffset(0x88)]
        public IntPtr Reserve2;
    }
}
