/*
 * Wraps one native biometric sensor session behind a single object. Initialize stores the GUI
 * delegate and lets PvsInitProc fill bioApiHandle and the preset identify population. After that,
 * each operation creates a one-shot Proc object that runs against that handle. Each operation
 * except Cancel gets a fresh PvsErrorInfo, and only a -3 result copies it into the shared
 * errorInfo under syncLock; GetErrorInfo hands that out as a clone. While an operation runs, the
 * native layer reaches BioApiCallback or BioApiStreamingCallback, which turn guidance codes and
 * silhouette bitmaps into PvsApiIfGuiMessage values and PvsSilhouetteInfo objects for the GUI
 * delegate. Guidance other than MessageAuthenticating is throttled through preMessage and
 * baseDate.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using PvsApiIfCtrl.Process;

namespace PvsApiIfCtrl
{
    /// <summary>
    /// PalmSecure APIインタフェースコントロールクラス。
    /// Sensor KitインタフェースモジュールのAPIインターフェース部分をC#のAPIインターフェース部分から利用します。
    /// </summary>
    public class PvsApiIf
    {
        /// <summary>ガイダンスの制御間隔(1000ms)</summary>
        private const double PVS_APIIF_GUIDANCE_INTERVAL = 1000;

        /// <summary>BioAPIのハンドル</summary>
        private uint bioApiHandle;

        /// <summary>GUIへのコールバック関数</summary>
        private DelegateGui callbackToGui;

        /// <summary>bioAPIのコールバック関数</summary>
        private DelegateBioAPI callbackFromBioAPI;

        /// <summary>bioAPIのストリーミングコールバック関数</summary>
        private DelegateBioApiStreaming streamingCallbackFromBioAPI;

        /// <summary>生体情報採取アプリケーションのコンテキスト</summary>
        private IntPtr contextPtr = IntPtr.Zero;

        /// <summary>生体情報採取アプリケーションのコンテキスト用オブジェクト</summary>
        private GCHandle contextPtrHdl;

        /// <summary>生体情報採取アプリケーションのストリーミングコンテキスト</summary>
        private IntPtr streamingContextPtr = IntPtr.Zero;

        /// <summary>生体情報採取アプリケーションのストリーミングコンテキスト用オブジェクト</summary>
        private GCHandle streamingContextPtrHdl;

        /// <summary>前回のガイダンスメッセージ</summary>
        private PvsApiIfGuiMessage preMessage;

        /// <summary>登録支援スコア</summary>
        private int registScore;

        /// <summary>
        /// 登録支援スコア
        /// </summary>
        public int RegistScore
        {
            get
            {
                // Holds the score decoded from the last score notification in BioApiCallback.
                // Enroll sets it to 0, which equals PVS_APIIF_INVALID_REGIST_SCORE, so it stays 0
                // when no notification arrives.
                return this.registScore;
            }
        }

        /// <summary>センサエラー情報</summary>
        private PvsErrorInfo errorInfo = new PvsErrorInfo();

        /// <summary>プリセット同定選択群</summary>
        private PvsApiIfBioAPIIdentifyPopulation presetPopulation =
            new PvsApiIfBioAPIIdentifyPopulation();

        /// <summary>排他対象</summary>
        private object syncLock = new object();

        /// <summary>表示制御の判断基準媒体</summary>
        private DateTime baseDate = new DateTime();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PvsApiIf()
        {
            // Pins a boxed copy of the IntPtr field and then takes the address of that box.
            // contextPtr thus points at memory the garbage collector will not move until the
            // finalizer frees the handle, and that address is what is given to the native layer as
            // the callback context.
            this.contextPtrHdl = GCHandle.Alloc(this.contextPtr, GCHandleType.Pinned);
            this.contextPtr = this.contextPtrHdl.AddrOfPinnedObject();

            // Same pinning for the streaming context, with its own handle that is also freed only
            // in the finalizer.
            this.streamingContextPtrHdl = GCHandle.Alloc(this.streamingContextPtr, GCHandleType.Pinned);
            this.streamingContextPtr = this.streamingContextPtrHdl.AddrOfPinnedObject();

            // Keeping the delegates in fields keeps them reachable for as long as this object
            // lives, for as long as native code may call through them after Initialize.
            this.callbackFromBioAPI = this.BioApiCallback;
            this.streamingCallbackFromBioAPI = this.BioApiStreamingCallback;

            // The preset population starts as an array-type population with a null BIRArray. It
            // changes only when Initialize or PresetIdentifyPopulation pass it by reference to
            // their Proc.
            this.presetPopulation.Type = PvsBioAPITypes.PVS_APIIF_ARRAY_TYPE;
            this.presetPopulation.BIRArray = IntPtr.Zero;
        }

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~PvsApiIf()
        {
            // Runs on the finalizer thread and frees both pinned context boxes, so no native
            // callback may use contextPtr or streamingContextPtr after this point.
            this.contextPtrHdl.Free();
            this.streamingContextPtrHdl.Free();

            // A throwaway PvsProcess instance is created only to call FreePopulation on the preset
            // population.
            PvsProcess process = new PvsProcess();

            process.FreePopulation(ref this.presetPopulation);
        }

        #region メソッド
        /// <summary>
        /// 初期化処理を行う。
        /// </summary>
        /// <param name="key">配布時に決められた鍵</param>
        /// <param name="method">GUIへのコールバック関数</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Initialize(String key, DelegateGui method)
        {
            // コールバック関数を退避する
            this.callbackToGui = method;
            // A fresh PvsErrorInfo per call means errorInfo changes only on failure. After a
            // success, GetErrorInfo still returns the details of the last -3 result.
            PvsErrorInfo info = new PvsErrorInfo();

            // 処理実行
            PvsInitProc proc = new PvsInitProc();
            // Besides the key, PvsInitProc receives both pinned context pointers with their
            // callback delegates and the preset population by reference. This is how the native
            // layer is given BioApiCallback and BioApiStreamingCallback.
            int result = proc.Start(ref this.bioApiHandle, key, this.contextPtr, this.callbackFromBioAPI, this.streamingContextPtr, this.streamingCallbackFromBioAPI, ref this.presetPopulation, ref info);

            // Only PVS_APIIF_BIOAPI_ERR (-3) copies error details. A -1 allocation or -2 parameter
            // result is returned without touching errorInfo.
            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// センサー製造情報から初期化処理を行う。
        /// </summary>
        /// <param name="key">配布時に決められた鍵</param>
        /// <param name="method">GUIへのコールバック関数</param>
        /// <param name="sensorInfo">センサー製造管理情報構造体</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Initialize(String key, DelegateGui method, PvsSensorInfo sensorInfo)
        {
            // コールバック関数を退避する
            this.callbackToGui = method;
            PvsErrorInfo info = new PvsErrorInfo();

            // 処理実行
            PvsInitProc proc = new PvsInitProc();
            // Same path as the other overload, with the sensor manufacturing information passed
            // through to PvsInitProc.
            int result = proc.Start(ref this.bioApiHandle, key, sensorInfo, this.contextPtr, this.callbackFromBioAPI, this.streamingContextPtr, this.streamingCallbackFromBioAPI, ref this.presetPopulation, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 終了処理を行う。
        /// </summary>
        /// <returns>0:成功 -3:失敗</returns>
        public int Terminate()
        {
            PvsErrorInfo info = new PvsErrorInfo();

            PvsTerminateProc proc = new PvsTerminateProc();
            // The handle is passed by value, so bioApiHandle keeps its value after termination.
            // The preset population goes by reference.
            int result = proc.Start(this.bioApiHandle, ref this.presetPopulation, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 手のひら情報の登録を行う。
        /// </summary>
        /// <param name="enrollData">登録データ（テンプレート）</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Enroll(ref System.IO.MemoryStream enrollData)
        {
            // Clearing preMessage makes the first guidance of this enrollment count as new.
            // Zeroing registScore keeps a score from an earlier enrollment from being reported.
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;
            this.registScore = 0;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsEnrollProc proc = new PvsEnrollProc();
            // enrollData is a ref parameter, so the Proc can hand back a different stream holding
            // the template.
            int result = proc.Start(this.bioApiHandle, ref enrollData, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 手のひら情報の照合を行う。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="enrollData">登録データ（テンプレート）</param>
        /// <param name="score">照合結果</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Verify(int level, ref System.IO.MemoryStream enrollData, ref Int32 score)
        {
            // Each capturing or matching operation resets preMessage, so the throttle cannot
            // suppress a first message just because it equals the last one from the previous
            // operation.
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsVerifyProc proc = new PvsVerifyProc();
            // The matching result comes back through the ref score, separate from the int return
            // code.
            int result = proc.Start(this.bioApiHandle, level, ref enrollData, ref score, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 採取済み手のひら情報と引数で指定した登録データの照合を行う。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="captureData">採取データ</param>
        /// <param name="enrollData">登録データ（テンプレート）</param>
        /// <param name="score">照合結果</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int VerifyMatch(int level, ref System.IO.MemoryStream captureData, ref System.IO.MemoryStream enrollData, ref Int32 score)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsVerifyMatchProc proc = new PvsVerifyMatchProc();
            // Works on an already captured sample instead of a new capture, yet preMessage is
            // still reset here.
            int result = proc.Start(this.bioApiHandle, level, ref captureData, ref enrollData, ref score, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 引数で指定した登録データとの照合を行い、一致した結果の配列に一致したデータの手のひらID、
        /// スコアを設定する。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="enrollData">登録データ</param>
        /// <param name="maxNumberOfResults">照合結果を格納する配列の要素数</param>
        /// <param name="candidateIndex">一致した手のひらIDを格納する配列</param>
        /// <param name="candidateScore">一致した手のひらのスコアを格納する配列</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Identify(int level, ref ArrayList enrollData, uint maxNumberOfResults,
           ref ArrayList candidateIndex, ref ArrayList candidateScore)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsIdentifyProc proc = new PvsIdentifyProc();
            // Candidate IDs and scores come back through the two ref lists. According to the
            // parameter docs, maxNumberOfResults is their element count.
            int result = proc.Start(this.bioApiHandle, level, ref enrollData, maxNumberOfResults, ref candidateIndex, ref candidateScore, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// プリセット同定群との照合を行い、一致した結果の配列に一致したデータの手のひらID、
        /// スコアを設定する。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="maxNumberOfResults">照合結果を格納する配列の要素数</param>
        /// <param name="candidateIndex">一致した手のひらIDを格納する配列</param>
        /// <param name="candidateScore">一致した手のひらのスコアを格納する配列</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Identify(int level, uint maxNumberOfResults,
           ref ArrayList candidateIndex, ref ArrayList candidateScore)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsIdentifyProc proc = new PvsIdentifyProc();
            // Matches against presetPopulation as it currently stands, passed without ref.
            // PresetIdentifyPopulation or Initialize must have filled it first; otherwise it still
            // holds the constructor's null BIRArray.
            int result = proc.Start(this.bioApiHandle, level, this.presetPopulation, maxNumberOfResults, ref candidateIndex, ref candidateScore, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 採取済み手のひら情報と引数で指定した登録データの照合を行い、
        /// 一致した結果の配列に一致したデータの手のひらIDとスコアを設定する。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="captureData">採取データ</param>
        /// <param name="enrollData">登録データ</param>
        /// <param name="maxNumberOfResults">照合結果を格納する配列の要素数</param>
        /// <param name="candidateIndex">一致した手のひらIDを格納する配列</param>
        /// <param name="candidateScore">一致した手のひらのスコアを格納する配列</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int IdentifyMatch(int level, ref MemoryStream captureData, ref ArrayList enrollData, uint maxNumberOfResults,
           ref ArrayList candidateIndex, ref ArrayList candidateScore)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsIdentifyMatchProc proc = new PvsIdentifyMatchProc();
            // Same as the capturing Identify, but captureData supplies the sample instead of a new
            // capture.
            int result = proc.Start(this.bioApiHandle, level, ref captureData, ref enrollData, maxNumberOfResults, ref candidateIndex, ref candidateScore, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 採取済み手のひら情報とプリセット同定群との照合を行い、一致した結果の配列に一致したデータの手のひらID、
        /// スコアを設定する。
        /// </summary>
        /// <param name="level">照合強度</param>
        /// <param name="captureData">採取データ</param>
        /// <param name="maxNumberOfResults">照合結果を格納する配列の要素数</param>
        /// <param name="candidateIndex">一致した手のひらIDを格納する配列</param>
        /// <param name="candidateScore">一致した手のひらのスコアを格納する配列</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int IdentifyMatch(int level, ref MemoryStream captureData, uint maxNumberOfResults,
           ref ArrayList candidateIndex, ref ArrayList candidateScore)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;

            PvsErrorInfo info = new PvsErrorInfo();

            PvsIdentifyMatchProc proc = new PvsIdentifyMatchProc();
            // Combines a previously captured sample with the preset population, so both
            // captureData and presetPopulation must already be prepared.
            int result = proc.Start(this.bioApiHandle, level, ref captureData, this.presetPopulation, maxNumberOfResults, ref candidateIndex, ref candidateScore, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// プリセット同定群を設定する。
        /// </summary>
        /// <param name="enrollData">登録データ</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int PresetIdentifyPopulation(ref ArrayList enrollData)
        {
            PvsErrorInfo info = new PvsErrorInfo();

            PvsPresetIdentifyPopulationProc proc = new PvsPresetIdentifyPopulationProc();
            // Builds the population from enrollData and writes it into presetPopulation by
            // reference. No preMessage reset is needed because no capture takes place here.
            int result = proc.Start(this.bioApiHandle, ref enrollData, ref this.presetPopulation, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 手のひら情報の採取を行う。
        /// </summary>
        /// <param name="captureData">採取データ</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Capture(ref MemoryStream captureData)
        {
            this.preMessage = PvsApiIfGuiMessage.MessageNoGuidance;
            PvsErrorInfo info = new PvsErrorInfo();

            PvsCaptureProc proc = new PvsCaptureProc();
            int result = proc.Start(this.bioApiHandle, ref captureData, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 処理を中止する。
        /// </summary>
        public void Cancel()
        {
            // Cancel ignores whatever PvsCancelProc does and never updates errorInfo, so failures
            // of a cancel are not visible through GetErrorInfo.
            PvsCancelProc proc = new PvsCancelProc();
            proc.Start(this.bioApiHandle);
        }

        /// <summary>
        /// プロファイル情報を設定する。
        /// </summary>
        /// <param name="flg">設定するプロファイルフラグ</param>
        /// <param name="param1">プロファイル情報</param>
        /// <param name="param2">予約</param>
        /// <param name="reserve">予約</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int SetProfile(uint flg, uint param1, uint param2, uint reserve)
        {
            PvsErrorInfo info = new PvsErrorInfo();

            // 処理実行
            PvsSetProfileProc proc = new PvsSetProfileProc();
            int result = proc.Start(this.bioApiHandle, flg, param1, param2, reserve, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// プロファイル情報を設定する。
        /// </summary>
        /// <param name="flg">設定するプロファイルフラグ</param>
        /// <param name="param1">プロファイル情報</param>
        /// <param name="param2">予約</param>
        /// <param name="reserve">予約</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int SetProfile(uint flg, string param1, uint param2, uint reserve)
        {
            PvsErrorInfo info = new PvsErrorInfo();

            // 処理実行
            PvsSetProfileProc proc = new PvsSetProfileProc();
            // Same path as the numeric overload, with param1 passed as a string.
            int result = proc.Start(this.bioApiHandle, flg, param1, param2, reserve, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// 置きっぱなし対応機能を使用し、手を置いていることを検知する。
        /// </summary>
        /// <param name="timeout">置きっぱなし検知の時間</param>
        /// <param name="interval">置き状態の判定間隔</param>
        /// <param name="retryInterval">置きっぱなし検知のリトライ間隔</param>
        /// <param name="retryCount">置きっぱなし検知のリトライ回数</param>
        /// <returns>0:成功 -3:失敗</returns>
        public int Sense(uint timeout, uint interval, uint retryInterval, uint retryCount)
        {
            PvsErrorInfo info = new PvsErrorInfo();

            PvsSenseProc proc = new PvsSenseProc();
            // Unlike the capturing operations, Sense leaves preMessage as it was. The four timing
            // values go to PvsSenseProc without any checks in this method.
            int result = proc.Start(this.bioApiHandle, timeout, interval, retryInterval, retryCount, ref info);

            if (PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR == result)
            {
                this.SetErrorInfo(info);
            }

            return result;
        }

        /// <summary>
        /// センサエラー情報の取得を行う。
        /// </summary>
        /// <returns>センサエラー情報</returns>
        public PvsErrorInfo GetErrorInfo()
        {
            PvsErrorInfo info = null;

            lock (this.syncLock)
            {
                // Cloning under the lock gives the caller a snapshot that a later SetErrorInfo
                // cannot change.
                info = (PvsErrorInfo)this.errorInfo.Clone();
            }

            return info;
        }

        /// <summary>
        /// センサエラー情報の設定を行う。
        /// </summary>
        /// <param name="info">センサエラー情報</param>
        private void SetErrorInfo(PvsErrorInfo info)
        {
            lock (this.syncLock)
            {
                // Copies field by field into the existing object while holding syncLock.
                // GetErrorInfo, which clones under the same lock, never sees a mix of old and new
                // fields.
                this.errorInfo.BioApiCode = info.BioApiCode;
                this.errorInfo.ErrorLevel = info.ErrorLevel;
                this.errorInfo.ErrorCode = info.ErrorCode;
                this.errorInfo.ErrorDetail = info.ErrorDetail;
                this.errorInfo.ErrorModule = info.ErrorModule;
                this.errorInfo.ErrorOptional1 = info.ErrorOptional1;
                this.errorInfo.ErrorOptional2 = info.ErrorOptional2;
                this.errorInfo.ApiInfo = info.ApiInfo;
                this.errorInfo.ErrorInfo1 = info.ErrorInfo1;
                this.errorInfo.ErrorInfo2 = info.ErrorInfo2;
                this.errorInfo.ErrorInfo3 = info.ErrorInfo3;
            }

            return;
        }

        /// <summary>
        /// BioAPIのコールバック関数。<br/>
        /// 引数の内容によってGUIへのコールバック関数に対してガイダンスの情報を返す。
        /// </summary>
        /// <param name="guiStateCallbackCtx">生体情報採取アプリケーションのコンテキスト</param>
        /// <param name="guiState">画面表示の状態フラグ</param>
        /// <param name="response">GUIからの応答情報</param>
        /// <param name="message">BioAPIガイダンスメッセージコード</param>
        /// <param name="progress">個体認証処理の進行情報%</param>
        /// <param name="sampleBuffer">手のひらの画像情報</param>
        /// <returns>応答情報</returns>
        private uint BioApiCallback(IntPtr guiStateCallbackCtx, uint guiState, byte response,
            uint message, byte progress, IntPtr sampleBuffer)
        {
            // state is a working copy of guiState. Comparing the two later shows whether
            // throttling cleared the MESSAGE_PROVIDED bit.
            uint state = guiState;
            PvsApiIfGuiMessage messageId = PvsApiIfGuiMessage.MessageNoGuidance;

            // ガイダンスIDを設定する
            if (PvsApiIfTypes.PVS_APIIF_MESSAGE_PROVIDED == (PvsApiIfTypes.PVS_APIIF_MESSAGE_PROVIDED & state))
            {
                // Each code maps to the instruction its constant describes, so GUID_RIGHT yields
                // MessageMoveLeft and GUID_DOWN yields MessageMoveForward. The four pitch and roll
                // codes all collapse to MessageEvenUp, and both yaw codes collapse to
                // MessageSensorOrient. Unlisted codes such as GUID_START, GUID_LEAN and the score
                // code leave messageId at MessageNoGuidance.
                switch (message)
                {
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_BADIMAGE:
                        messageId = PvsApiIfGuiMessage.MessageMoveAway;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_NO_HANDS:
                        messageId = PvsApiIfGuiMessage.MessageHoldUpHand;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_MOVING:
                        messageId = PvsApiIfGuiMessage.MessageStopMoving;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_LESSINFO:
                        messageId = PvsApiIfGuiMessage.MessageCorrectly;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_RIGHT:
                        messageId = PvsApiIfGuiMessage.MessageMoveLeft;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_LEFT:
                        messageId = PvsApiIfGuiMessage.MessageMoveRight;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_DOWN:
                        messageId = PvsApiIfGuiMessage.MessageMoveForward;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_UP:
                        messageId = PvsApiIfGuiMessage.MessageMoveBackward;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_NEAR:
                        messageId = PvsApiIfGuiMessage.MessageKeepAway;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_FAR:
                        messageId = PvsApiIfGuiMessage.MessageClose;
                        break;                    
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_CAPTURING:
                        messageId = PvsApiIfGuiMessage.MessageSaving;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_PITCH_DOWN:
                        messageId = PvsApiIfGuiMessage.MessageEvenUp;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_PITCH_UP:
                        messageId = PvsApiIfGuiMessage.MessageEvenUp;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_ROLL_RIGHT:
                        messageId = PvsApiIfGuiMessage.MessageEvenUp;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_ROLL_LEFT:
                        messageId = PvsApiIfGuiMessage.MessageEvenUp;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_YAW_RIGHT:
                        messageId = PvsApiIfGuiMessage.MessageSensorOrient;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_YAW_LEFT:
                        messageId = PvsApiIfGuiMessage.MessageSensorOrient;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_CLOSE_FINGER:
                        messageId = PvsApiIfGuiMessage.MessageFingerOpen;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_ROUND:
                        messageId = PvsApiIfGuiMessage.MessageFlattenOut;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_ADJUST_LIGHT:
                        messageId = PvsApiIfGuiMessage.MessageBrightMoment;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_ADJUST_NG:
                        messageId = PvsApiIfGuiMessage.MessageBrightNg;
                        break;
                    case PvsBioAPITypes.PVS_APIIF_NOTIFY_CAP_GUID_PHASE_END:
                        messageId = PvsApiIfGuiMessage.MessageAuthenticating;
                        break;
                    default:
                        break;
                }

                // 登録支援スコアを設定する
                if (PvsBioAPITypes.PVS_APIIF_NOTIFY_REGIST_SCORE
                     == (0xFF000000 & message))
                {
                    // The score notification is matched on its top byte only, and XOR with
                    // 0x05000000 clears that byte to leave the score. For example, message
                    // 0x05000002 gives 0x00000002, so registScore becomes 2.
                    this.registScore = (int)(message ^ PvsBioAPITypes.PVS_APIIF_NOTIFY_REGIST_SCORE);
                }

                // ガイダンス表示制御を行う
                if (true == IsGuidanceSkip(messageId))
                {
                    // A skipped message is dropped in one of two ways. If a silhouette is flagged,
                    // the MESSAGE_PROVIDED bit is cleared by XOR (it is known to be set here) and
                    // the GUI still gets the image. If not, the callback returns 0 at once and the
                    // GUI hears nothing. Score notifications end up here too, because their
                    // messageId is MessageNoGuidance.
                    if (PvsApiIfTypes.PVS_APIIF_SAMPLE_AVAILABLE == (PvsApiIfTypes.PVS_APIIF_SAMPLE_AVAILABLE & state))
                    {
                        state = state ^ PvsApiIfTypes.PVS_APIIF_MESSAGE_PROVIDED;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            // シルエットイメージの設定処理
            PvsSilhouetteInfo silhouetteInfo = null;
            // Reached both when no message was provided and after throttling. The image is read
            // only when the SAMPLE_AVAILABLE bit is set and the buffer pointer is non-null.
            if ((PvsApiIfTypes.PVS_APIIF_SAMPLE_AVAILABLE == (PvsApiIfTypes.PVS_APIIF_SAMPLE_AVAILABLE & state))
                && false == sampleBuffer.Equals(IntPtr.Zero))
            {

                PvsApiIfBioAPIGuiBitmap tmpBitmap = new PvsApiIfBioAPIGuiBitmap();
                // sampleBuffer points to a GUI bitmap struct holding width, height and a Bitmap
                // pointer. That pointer leads to a second struct with the byte length and data
                // pointer, so two PtrToStructure reads come before the copy.
                tmpBitmap = (PvsApiIfBioAPIGuiBitmap)Marshal.PtrToStructure(sampleBuffer, typeof(PvsApiIfBioAPIGuiBitmap));

                PvsApiIfBioAPIData bitmap = new PvsApiIfBioAPIData();

                bitmap = (PvsApiIfBioAPIData)Marshal.PtrToStructure(tmpBitmap.Bitmap, typeof(PvsApiIfBioAPIData));

                // A zero length or null data pointer leaves silhouetteInfo null, so the GUI is
                // still called, but with no image.
                if ((0 < bitmap.Length) && (false == bitmap.Data.Equals(IntPtr.Zero)))
                {
                    Byte[] img = new byte[bitmap.Length];

                    // Marshal.Copy makes a managed copy of the pixels, so the MemoryStream refers
                    // to no native memory. The int cast limits one image to int.MaxValue bytes.
                    Marshal.Copy(bitmap.Data, img, 0, (int)bitmap.Length);
                    silhouetteInfo = new PvsSilhouetteInfo();
                    silhouetteInfo.Width = tmpBitmap.Width;
                    silhouetteInfo.Height = tmpBitmap.Height;
                    //メモリから読み込むストリームを作成
                    silhouetteInfo.Data = new System.IO.MemoryStream(img);
                }
            }

            // コールバック関数へのデータ設定処理
            if (this.callbackToGui != null)
            {
                // The delegate runs synchronously on the thread that invoked this callback. Its
                // int result is ignored, and this method returns 0 in every path.
                this.callbackToGui(state, messageId, silhouetteInfo);
            }

            // Recorded only when the GUI was notified without the message being dropped, so
            // throttling compares against what was last shown.
            if (state == guiState)
            {
                // A callback without MESSAGE_PROVIDED also reaches here with MessageNoGuidance and
                // resets preMessage. After such an image-only callback, the same guidance can show
                // again once the interval has passed.
                this.preMessage = messageId;
            }

            if (silhouetteInfo != null)
            {
                // The image is disposed as soon as the delegate returns, so a GUI that keeps the
                // picture must copy it during the call.
                silhouetteInfo.Dispose();
            }
            return 0;
        }

        /// <summary>
        /// BioAPIのストリーミングコールバック関数。<br/>
        /// 引数の内容によってGUIストリーミングコールバック関数に対してガイダンスの情報を返す。
        /// </summary>
        /// <param name="guiStreamingCallbackCtx">生体情報採取アプリケーションのストリーミングコンテキスト</param>
        /// <param name="sampleBuffer">手のひらの画像情報</param>
        /// <returns>応答情報</returns>
        private uint BioApiStreamingCallback(IntPtr guiStreamingCallbackCtx, IntPtr sampleBuffer)
        {
            // シルエットイメージの設定処理
            if (false == sampleBuffer.Equals(IntPtr.Zero))
            {
                // Streaming frames use the same two-level bitmap read as BioApiCallback but skip
                // guidance entirely, leaving preMessage, baseDate and registScore untouched.
                PvsApiIfBioAPIGuiBitmap tmpBitmap = new PvsApiIfBioAPIGuiBitmap();
                tmpBitmap = (PvsApiIfBioAPIGuiBitmap)Marshal.PtrToStructure(sampleBuffer, typeof(PvsApiIfBioAPIGuiBitmap));

                PvsApiIfBioAPIData bitmap = new PvsApiIfBioAPIData();
                bitmap = (PvsApiIfBioAPIData)Marshal.PtrToStructure(tmpBitmap.Bitmap, typeof(PvsApiIfBioAPIData));

                if ((0 < bitmap.Length) && (false == bitmap.Data.Equals(IntPtr.Zero)))
                {
                    Byte[] img = new byte[bitmap.Length];

                    Marshal.Copy(bitmap.Data, img, 0, (int)bitmap.Length);
                    PvsSilhouetteInfo silhouetteInfo = new PvsSilhouetteInfo();
                    silhouetteInfo.Width = tmpBitmap.Width;
                    silhouetteInfo.Height = tmpBitmap.Height;
                    //メモリから読み込むストリームを作成
                    silhouetteInfo.Data = new System.IO.MemoryStream(img);

                    // コールバック関数へのデータ設定処理
                    if (this.callbackToGui != null)
                    {
                        // The state passed is SAMPLE_AVAILABLE alone, so for streaming frames the
                        // GUI never sees MESSAGE_PROVIDED and always gets MessageNoGuidance.
                        this.callbackToGui(PvsApiIfTypes.PVS_APIIF_SAMPLE_AVAILABLE, PvsApiIfGuiMessage.MessageNoGuidance, silhouetteInfo);
                    }

                    // Disposed right after the GUI returns, as in BioApiCallback.
                    silhouetteInfo.Dispose();
                }
            }

            return 0;
        }

        /// <summary>
        /// ガイダンスの表示制御を行う。
        /// </summary>
        /// <param name="messageId">BioAPIガイダンスメッセージコード</param>
        /// <returns>true:制御実施 false:制御未実施</returns>
        private Boolean IsGuidanceSkip(PvsApiIfGuiMessage messageId)
        {
            // ガイダンスなし
            if (PvsApiIfGuiMessage.MessageNoGuidance == messageId)
            {
                // MessageNoGuidance always counts as skipped. This is how unknown codes and score
                // notifications are kept out of the guidance given to the GUI.
                return true;
            }

            // 常に表示するガイダンス
            if (PvsApiIfGuiMessage.MessageAuthenticating == messageId)
            {
                // MessageAuthenticating bypasses the throttle and does not move baseDate.
                return false;
            }
            else
            {
                DateTime now = DateTime.Now;
                // baseDate starts at DateTime's default value in year 1. The first throttled
                // message after construction therefore always passes the interval test.
                TimeSpan interval = now.Subtract(this.baseDate);
                Boolean result = true;

                // ガイダンス制御開始からの時刻を比較して
                // 制御時間以上経過したガイダンスを前回表示したガイダンスと異なる場合は
                // 表示を許可する
                if ((PVS_APIIF_GUIDANCE_INTERVAL < interval.TotalMilliseconds)
                    && (this.preMessage != messageId))
                {
                    // A message is shown only if more than 1000 ms have passed since baseDate and
                    // it differs from preMessage. For example, MessageMoveLeft at 0 s shows,
                    // MessageClose at 0.6 s is skipped, and MessageClose at 1.2 s shows and moves
                    // baseDate to 1.2 s.
                    this.baseDate = now;
                    result = false;
                }

                return result;
            }
        }
        #endregion
    }
}
