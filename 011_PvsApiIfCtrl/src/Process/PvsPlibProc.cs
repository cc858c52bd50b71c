/*
 * Wraps the PvFw.dll BioAPI and PvAPI entry points in small process classes, each with Start
 * overloads that marshal managed arguments, call the native function and turn a nonzero native
 * result into an int code plus a PvsErrorInfo filled by GetErrorInfo. A session runs through
 * PvsInitProc (authenticate, load, optionally hand over sensor info, attach, register GUI
 * callbacks), then profile setting, identification or cancellation against the module handle it
 * produced, and ends with PvsTerminateProc. Init and terminate share the static isModuleLoad and
 * isModuleAttach flags from PvsProcess, so teardown only undoes the steps that succeeded. The
 * identify classes build native BIR, population and candidate buffers, call the matcher, map
 * candidates back to population indices with SetCandidateList and release the buffers they
 * allocated before returning.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text;

namespace PvsApiIfCtrl.Process
{
	

/// <summary>
/// The set profile process.
/// </summary>
	internal class PvsSetProfileProc : PvsProcess
	{
		//PvAPI_SetProfile
		[DllImport("PvFw.dll", EntryPoint="PvAPI_SetProfile")]
		private static extern uint PvAPI_SetProfileUInt( uint ModuleHandle,
															uint dwFlag,
															uint dwParam1,
															uint dwParam2,
															uint dwReserve);
		/// <summary>
		/// Second binding of the same native entry point, marshalling the first parameter as a
		/// string with the default ANSI character set instead of as a uint, so callers choose the
		/// binding by the type of param1.
		/// </summary>
		[DllImport("PvFw.dll", EntryPoint="PvAPI_SetProfile")]
		private static extern uint PvAPI_SetProfileString( uint ModuleHandle,
															uint dwFlag,
															string dwParam1,
															uint dwParam2,
															uint dwReserve);
		
/// <summary>
/// Set Profile
/// </summary>
/// <returns>int</returns>

		public int Start( uint handle,
											uint flg,
											uint param1,
											uint param2,
											uint reserve,
											ref PvsErrorInfo errorInfo )
		{
			// All five values go straight to the native call; any nonzero return counts as
			// failure, the detail is read back through GetErrorInfo, and the result is reduced to
			// PVS_APIIF_BIOAPI_ERR.
			uint ret = PvAPI_SetProfileUInt( handle,
																			flg,
																			param1,
																			param2,
																			reserve);
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.PvAPI_SetProfile );
				return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
			}

			// errorInfo is left untouched on success, so callers should read it only after a
			// nonzero result.
			return 0;
		}

		/// <summary>
		/// Same flow as the uint overload, but param1 goes to the string binding; it is not checked
		/// for null before the call.
		/// </summary>
		public int Start( uint handle,
											uint flg,
											string param1,
											uint param2,
											uint reserve,
											ref PvsErrorInfo errorInfo )
		{
			uint ret = PvAPI_SetProfileString( handle,
												flg,
												param1,
												param2,
												reserve);
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.PvAPI_SetProfile );
				return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
			}

			return 0;
		}
	}

/// <summary>
/// The initialization procedure.
/// </summary>
	internal class PvsInitProc : PvsProcess
	{

		//PvAPI_ApAuthenticate
		[DllImport("PvFw.dll", EntryPoint="PvAPI_ApAuthenticate")]
		private static extern uint PvAPI_ApAuthenticate(
			string Key // [in] Authenticate Key
		);
		//BioAPI_ModuleLoad
		[DllImport("PvFw.dll", EntryPoint="BioAPI_ModuleLoad")]
		private static extern uint BioAPI_ModuleLoad(
			byte[] ModuleGuid, // [in] Module GUID
			uint Reserved, // [in] Reserved
			IntPtr AppNotifyCallback, // [in] Application Callback function
			IntPtr AppNotifyCallbackEx // [in] Extended Application Callback function
		);

		//BioAPI_ModuleAttach
		[DllImport("PvFw.dll", EntryPoint="BioAPI_ModuleAttach")]
		private static extern uint BioAPI_ModuleAttach(
			byte[] ModuleGuid, // [in] Module GUID
			IntPtr Version, // [in] BioAPI spec version
			IntPtr MemoryFuncs, // [in] Application callback for memory allocation 
			uint DeviceID, // [in] BioAPI device id
			uint Reserved1, // [in] Reserved
			uint Reserved2, // [in] Reserved
			uint Reserved3, // [in] Reserved
			IntPtr FunctionTable, // [in] Application specified SPI function entries table
			uint NumFunctionTable, // [in] Number of functions in SPI table
			IntPtr Reserved4, // [in] Reserved
			ref uint NewModuleHandle // [out] Resulting module handle
		);

		//BioAPI_SetGUICallbacks
		[DllImport("PvFw.dll", EntryPoint="BioAPI_SetGUICallbacks")]
		private static extern uint BioAPI_SetGUICallbacks(
			uint ModuleHandle, // [in] Module handle
			DelegateBioApiStreaming GuiStreamingCallback,// [in] user-implemented streaming callback function
			IntPtr GuiStreamingCallbackCtx, // [in] user defined context
			DelegateBioAPI GuiStateCallback, // [in] application-implemented state callback function
			IntPtr GuiStateCallbackCtx // [in] user defined context
		);

		//PvAPI_PreSetProfile
		[DllImport("PvFw.dll", EntryPoint="PvAPI_PreSetProfile")]
		private static extern uint PvAPI_PreSetProfile( 
			uint Flag,
			ref PvsApiIfSensorInfo ParamData,
			uint ParamDataSize,
			IntPtr Reserve );

		/// <summary>
		/// Brings the module up in a fixed order: authenticate with key, load the module by GUID,
		/// attach to obtain handle, then register the GUI callbacks on that handle. A failed step
		/// fills errorInfo for that call and returns -3 at once, leaving earlier steps in place;
		/// isModuleLoad and isModuleAttach record which steps succeeded so PvsTerminateProc can
		/// undo just those.
		/// </summary>
		public int Start( ref uint handle,
							string key,
							IntPtr context,
							DelegateBioAPI func,
							IntPtr streamContext,
							DelegateBioApiStreaming streamFunc,
							ref PvsApiIfBioAPIIdentifyPopulation presetPopulation,
							ref PvsErrorInfo errorInfo )
		{
			uint ret = PvAPI_ApAuthenticate( key );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.PvAPI_ApAuthenticate );
				return -3;
			}

			// Loading passes no notify callbacks; the GUID field from PvsProcess names the module
			// here, at attach below and at unload in PvsTerminateProc.
			ret = BioAPI_ModuleLoad( PVS_APIIF_BIOAPI_MODULE_GUID,
										0,
										IntPtr.Zero,
										IntPtr.Zero );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleLoad );
				return -3;
			}
			// Set right after a successful load and before attach is tried, so an attach failure
			// still leaves teardown able to unload.
			PvsProcess.isModuleLoad = true;

			// handle is written by the native attach through the ref parameter; it is the value
			// later handed to the profile, identify, cancel and detach Start methods.
			ret = BioAPI_ModuleAttach( PVS_APIIF_BIOAPI_MODULE_GUID,
				IntPtr.Zero,
				IntPtr.Zero,
				 0,
				 0,
				 0,
				 0,
				 IntPtr.Zero,
				 0,
				 IntPtr.Zero,
				ref handle );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleAttach );
				return -3;
			}
			PvsProcess.isModuleAttach = true;

			// Registers the caller's streaming and state callbacks with their contexts on the new
			// handle; this is the last native step, so a failure here leaves the module loaded and
			// attached with both flags set.
			ret = BioAPI_SetGUICallbacks( handle,
										streamFunc,
										streamContext,
										func,
										context);
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_SetGUICallbacks );
				return -3;
			}

			//Preset Destroy
			FreePopulation( ref presetPopulation );

			// Reached only when every step succeeded; the FreePopulation call just above releases
			// presetPopulation only if it is an array population with a non-null BIRArray, and
			// zeroes BIRArray afterwards.
			return 0;
		}
		/// <summary>
		/// Same sequence as the overload above, plus a sensor check first and PvAPI_PreSetProfile
		/// between load and attach, so the sensor identity reaches the module before a handle
		/// exists. A null sensorInfo or a null or empty UnitNo returns -2 before any native call,
		/// leaving errorInfo unchanged.
		/// </summary>
		public int Start( ref uint handle,
							string key,
							PvsSensorInfo sensorInfo,
							IntPtr context,
							DelegateBioAPI func,
							IntPtr streamContext,
							DelegateBioApiStreaming streamFunc,
							ref PvsApiIfBioAPIIdentifyPopulation presetPopulation,
							ref PvsErrorInfo errorInfo )
		{
			if ( null == sensorInfo || String.IsNullOrEmpty( sensorInfo.UnitNo ) )
			{
				return -2;
			}

			uint ret = PvAPI_ApAuthenticate( key );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.PvAPI_ApAuthenticate );
				return -3;
			}

			ret = BioAPI_ModuleLoad( PVS_APIIF_BIOAPI_MODULE_GUID,
										0,
										IntPtr.Zero,
										IntPtr.Zero );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleLoad );
				return -3;
			}
			PvsProcess.isModuleLoad = true;

			// PvsApiIfSensorInfo is the native layout: SerialNo is copied as is and UnitNo becomes
			// a fixed 128-byte buffer.
			PvsApiIfSensorInfo pvsSensorInfo = new PvsApiIfSensorInfo();
			pvsSensorInfo.UnitNo = new byte[128];
			pvsSensorInfo.SerialNo = sensorInfo.SerialNo;
			// UnitNo is encoded as ASCII, where characters outside ASCII become '?', and copied to
			// the start of the buffer with the rest left zero; a 10-character UnitNo fills bytes 0
			// to 9 and leaves 118 zero bytes. A UnitNo longer than 128 characters makes CopyTo
			// throw ArgumentException.
			byte[] buf = Encoding.ASCII.GetBytes( sensorInfo.UnitNo );
			buf.CopyTo( pvsSensorInfo.UnitNo, 0 );

			// The size argument is the marshalled size of PvsApiIfSensorInfo, so any change to
			// that struct's layout changes how much the native side is told to read.
			ret = PvAPI_PreSetProfile( 0x00000001,
										ref pvsSensorInfo,
										(uint)Marshal.SizeOf(typeof(PvsApiIfSensorInfo)),
										IntPtr.Zero );

			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.PvAPI_PreSetProfile );
				return -3;
			}

			ret = BioAPI_ModuleAttach( PVS_APIIF_BIOAPI_MODULE_GUID,
				IntPtr.Zero,
				IntPtr.Zero,
				0,
				0,
				0,
				0,
				IntPtr.Zero,
				0,
				IntPtr.Zero,
				ref handle );
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleAttach );
				return -3;
			}
			PvsProcess.isModuleAttach = true;

			ret = BioAPI_SetGUICallbacks( handle,
										streamFunc,
										streamContext,
										func,
										context);
			if ( 0 != ret )
			{
				// PvAPI Error Information Get
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_SetGUICallbacks );
				return -3;
			}

			//Preset Destroy
			FreePopulation( ref presetPopulation );

			return 0;
		}
	}

/// <summary>
/// The cancel procedure.
/// </summary>
	internal class PvsCancelProc : PvsProcess
	{
		//PvAPI_Cancel
		[DllImport("PvFw.dll", EntryPoint="PvAPI_Cancel")]
		private static extern uint PvAPI_Cancel(uint ModuleHandle ,
		ref PvsApiIfPvApiErrorInfo pErrorInfo );
        
		/// <summary>
		/// Calls PvAPI_Cancel on the handle and discards both its return value and the error struct
		/// it fills; Start itself returns nothing.
		/// </summary>
		public void Start( uint handle )
		{
			PvsApiIfPvApiErrorInfo info = new PvsApiIfPvApiErrorInfo();
			PvAPI_Cancel( handle,
						ref info );
		}
	}

/// <summary>
/// The identify match proc.
/// </summary>
	internal class PvsIdentifyMatchProc : PvsProcess
	{
		/// <summary>
		/// The Start methods here always pass IntPtr.Zero for MaxFARRequested and put the caller's
		/// level in the MaxFRRRequested slot; NumberOfResults is then used as the count of
		/// candidate entries to read back.
		/// </summary>
		[DllImport("PvFw.dll", EntryPoint="BioAPI_IdentifyMatch")]
		private static extern uint BioAPI_IdentifyMatch(
			uint ModuleHandle,
			IntPtr MaxFARRequested ,
			ref int MaxFRRRequested ,
			ref uint FARPrecedence , 
			ref PvsApiIfBioAPIInputBir ProcessedBIR,
			ref PvsApiIfBioAPIIdentifyPopulation Population,
			uint Binning ,
			uint MaxNumberOfResults ,
			ref uint NumberOfResults,
			ref IntPtr Candidates,
			int Timeout
			);

		//PreProc
		public int Start( uint handle,
											int level,
											ref MemoryStream captureData,
											ref ArrayList enrollDataList,
											uint maxNumberOfResults,
											ref ArrayList candidateIndex,
											ref ArrayList candidateScore,
											ref PvsErrorInfo errorInfo )
		{
			//Parameter Check
			if ( null == captureData || false == captureData.CanRead || PVS_VEINDATA_HEADER_LENGTH > captureData.Length
				|| 0 == maxNumberOfResults || null == candidateIndex || true == candidateIndex.IsReadOnly 
				|| null == candidateScore || true == candidateScore.IsReadOnly )
			{
				// All checks run before any allocation, so this early return has nothing to free;
				// enrollDataList is checked later by VeinDataList2Population.
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			
			//VeinData2BIR
			PvsApiIfBioAPIBir bir = new PvsApiIfBioAPIBir();
			try
			{
				// The parameter check above already covers the cases VeinData2BIR rejects, so only
				// an allocation failure is handled; from here on the BIR's CoTaskMem biometric
				// block must be released with FreeBir on every exit.
				VeinData2BIR( captureData, ref bir );
			}
			catch ( OutOfMemoryException )
			{
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//VeinDataList2Population
			PvsApiIfBioAPIIdentifyPopulation population = new PvsApiIfBioAPIIdentifyPopulation();
			// On a nonzero result VeinDataList2Population has already freed its own partial
			// allocations, so only the captured BIR is released here.
			int ret = VeinDataList2Population( ref enrollDataList,
				ref population );
			if ( 0 != ret )
			{
				//BIR Destroy
				FreeBir( bir );
				return ret;
			}

			//CandidateArray Create
			IntPtr candidateArray = new IntPtr();
			try
			{
				// Room for maxNumberOfResults candidate structs; with a 12-byte candidate struct
				// and maxNumberOfResults 5 the block is 60 bytes. The product is computed as int,
				// so the count must stay small enough for it to fit.
				candidateArray = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPICandidate) )*(int)maxNumberOfResults );
			}
			catch ( OutOfMemoryException )
			{
					//BIR Destroy
					FreeBir( bir );
				//Population Information Destroy
				FreePopulation( ref population );
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//Data Create
			PvsApiIfBioAPIInputBir inputBir = new PvsApiIfBioAPIInputBir();
			inputBir.Form = 0x0003;
			// Pins a boxed copy of bir so its address stays fixed during the native call; the
			// biometric pointer inside it still refers to the block from VeinData2BIR.
			GCHandle bh = GCHandle.Alloc( bir, GCHandleType.Pinned );
			inputBir.BIR = bh.AddrOfPinnedObject();
			// candidateArray is boxed and pinned, and the address of that box, not the block
			// itself, is what pCandidate holds and passes by reference; results are later read
			// from candidateArray.
			GCHandle candidateHandle = GCHandle.Alloc( candidateArray, GCHandleType.Pinned );
			IntPtr pCandidate = new IntPtr();
			pCandidate = candidateHandle.AddrOfPinnedObject();
			// farPre and level are passed by reference, so the native call may overwrite them;
			// neither is read back.
			uint farPre = 0;
			uint numberOfResults = 0;
            
			//BioAPI_IdentifyMatch
			uint bioAPIret = BioAPI_IdentifyMatch( 
				handle,
				IntPtr.Zero ,
				ref level ,
				ref farPre , 
				ref inputBir,
				ref population,
				0 ,
				maxNumberOfResults ,
				ref numberOfResults,
				ref pCandidate,
				0
				);

			//BioAPI Result Check
			int retAPI = 0;
			// On success SetCandidateList appends one index and score per candidate whose BIR
			// pointer matches a member of population, so results come back as positions in
			// enrollDataList.
			if ( 0 == bioAPIret )
			{
				//BioAPI_IdentifyMatch Success
				SetCandidateList( numberOfResults,population, candidateArray,ref candidateIndex,ref candidateScore );
				retAPI = 0;
			}
			else
			{
				//BioAPI_IdentifyMatch Failed
				//Get Error Information
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_IdentifyMatch );
				// A failure whose error level equals the cancel level is reported as
				// PVS_APIIF_CANCEL and any other level as PVS_APIIF_BIOAPI_ERR; candidateIndex and
				// candidateScore are left unchanged on both.
				if ( PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel )
				{
					//Normal Error
					retAPI = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else
				{
					//Critical Error
					retAPI = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}
            
			//BIR Destroy
			FreeBir( bir );
			//Data Clear
			bh.Free();
            
			//Population Information Destroy
			FreePopulation( ref population );
			
			//CandidateArray Destroy
			Marshal.FreeCoTaskMem( candidateArray );
			//Handle Destroy
			candidateHandle.Free();

			// The cleanup above runs for both native outcomes: BIR buffer, BIR pin, population,
			// candidate block and candidate pin are all released before the code is returned.
			return retAPI;
		}

		//PreSetProc
		public int Start( uint handle,
											int level,
											ref MemoryStream captureData,
											PvsApiIfBioAPIIdentifyPopulation presetPopulation,
											uint maxNumberOfResults,
											ref ArrayList candidateIndex,
											ref ArrayList candidateScore,
											ref PvsErrorInfo errorInfo )
		{
			//Parameter Check
			if ( null == captureData || false == captureData.CanRead || PVS_VEINDATA_HEADER_LENGTH > captureData.Length
				|| 0 == maxNumberOfResults || null == candidateIndex || true == candidateIndex.IsReadOnly 
				|| null == candidateScore || true == candidateScore.IsReadOnly )
			{
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			
			//VeinData2BIR
			PvsApiIfBioAPIBir bir = new PvsApiIfBioAPIBir();
			try
			{
				VeinData2BIR( captureData, ref bir );
			}
			catch ( OutOfMemoryException )
			{
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//Input Population Create
			PvsApiIfBioAPIIdentifyPopulation population = new PvsApiIfBioAPIIdentifyPopulation();
			// The population passed to the native call has only the preset type and a null
			// BIRArray, so no enrolled data is marshalled here, and FreePopulation would ignore it
			// because its type is not the array type.
			population.Type = PvsBioAPITypes.PVS_APIIF_PRESET_ARRAY_TYPE;
			population.BIRArray = IntPtr.Zero;

			//CandidateArray Create
			IntPtr candidateArray = new IntPtr();
			try
			{
				candidateArray = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPICandidate) )*(int)maxNumberOfResults );
			}
			catch ( OutOfMemoryException )
			{
				//BIR Destroy
				FreeBir( bir );
				// Only the BIR needs freeing here, since the local preset population owns no
				// native memory.
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//input data create
			PvsApiIfBioAPIInputBir inputBir = new PvsApiIfBioAPIInputBir();
			inputBir.Form = 0x0003;
			GCHandle bh = GCHandle.Alloc( bir, GCHandleType.Pinned );
			inputBir.BIR = bh.AddrOfPinnedObject();
			GCHandle candidateHandle = GCHandle.Alloc( candidateArray, GCHandleType.Pinned );
			IntPtr pCandidate = new IntPtr();
			pCandidate = candidateHandle.AddrOfPinnedObject();
			uint farPre=0;
			uint numberOfResults=0;
            
			//BioAPI_IdentifyMatch Process
			uint bioAPIret = BioAPI_IdentifyMatch( 
				handle,
				IntPtr.Zero ,
				ref level ,
				ref farPre , 
				ref inputBir,
				ref population,
				0 ,
				maxNumberOfResults ,
				ref numberOfResults,
				ref pCandidate,
				0
				);

			//BioAPI Result Check
			int retAPI = 0;
			// On success candidates are mapped against the caller's presetPopulation rather than
			// the local one, because the local population has no BIRArray to compare pointers
			// with; presetPopulation must therefore still hold its BIR array.
			if ( 0 == bioAPIret )
			{
				//BioAPI_IdentifyMatch Success
				SetCandidateList( numberOfResults,presetPopulation, candidateArray,ref candidateIndex,ref candidateScore );
				retAPI = 0;
			}
			else
			{
				//BioAPI_IdentifyMatch Failed
				//Get Error Information
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_IdentifyMatch );
				if ( PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel )
				{
					//Normal Error
					retAPI = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else
				{
					//Critical Error
					retAPI = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}

			//BIR Destroy
			FreeBir( bir );
			//Data Clear
			bh.Free();
            
			//CandidateArray Destroy
			Marshal.FreeCoTaskMem( candidateArray );
			//Handle Destroy
			candidateHandle.Free();

			// Unlike the enrolled-list overload, no population is freed here, so presetPopulation
			// stays with the caller and is released through PvsInitProc or PvsTerminateProc.
			return retAPI;
		}
	}

/// <summary>
/// The terminate proc.
/// </summary>
	internal class PvsTerminateProc : PvsProcess
	{
		//BioAPI_ModuleDetach
		[DllImport("PvFw.dll", EntryPoint="BioAPI_ModuleDetach")]
		private static extern uint BioAPI_ModuleDetach(
			uint ModuleHandle // [in] Module handle
			);
//BioAPI_ModuleUnload
		[DllImport("PvFw.dll", EntryPoint="BioAPI_ModuleUnload")]
		private static extern uint BioAPI_ModuleUnload(
			byte[] ModuleGuid, // [in] Module GUID
			IntPtr AppNotifyCallback, // [in] Application Callback function
			IntPtr AppNotifyCallbackCtx // [in] Extended Application Callback function
			);

		/// <summary>
		/// Undoes init in reverse: detach if attached, then unload if loaded, each guarded by its
		/// shared static flag. A detach failure returns before unloading and leaves both flags set,
		/// so a later call starts again from detach; presetPopulation is freed only after a
		/// successful detach.
		/// </summary>
		public int Start( uint handle, ref PvsApiIfBioAPIIdentifyPopulation presetPopulation, ref PvsErrorInfo errorInfo )
		{
			if ( PvsProcess.isModuleAttach )
			{
				uint ret = BioAPI_ModuleDetach( handle );
				if ( 0 != ret )
				{
					
					errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleDetach );
					return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
				PvsProcess.isModuleAttach = false;
				
				//Preset Destroy
				this.FreePopulation( ref presetPopulation );
			}
			if ( PvsProcess.isModuleLoad )
			{
				// The same GUID used at load names the module to unload; isModuleLoad is cleared
				// only when the unload succeeds.
				uint ret = BioAPI_ModuleUnload( PVS_APIIF_BIOAPI_MODULE_GUID,
										IntPtr.Zero,
										IntPtr.Zero );
				if ( 0 != ret )
				{
					// PvAPI Error Information Get
					errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_ModuleUnload );
					return PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
				PvsProcess.isModuleLoad = false;
			}
			// Also returns 0 when neither flag is set, so a second call makes no native calls.
			return 0;
		}
	}

/// <summary>
/// The identify proc.
/// </summary>
	internal class PvsIdentifyProc : PvsProcess
	{
		//BioAPI_Identify
		[DllImport("PvFw.dll", EntryPoint="BioAPI_Identify")]
		private static extern uint BioAPI_Identify(
			uint ModuleHandle ,
			IntPtr MaxFARRequested ,
			ref int MaxFRRRequested ,
			ref uint FARPrecedence , 
			ref PvsApiIfBioAPIIdentifyPopulation Population,
			uint Binning ,
			uint MaxNumberOfResults ,
			ref uint NumberOfResults,
			ref IntPtr Candidates,
			int Timeout ,
			IntPtr AuditData
			);

		//PreProc
		public int Start( uint handle,
											int level,
											ref ArrayList enrollDataList,
											uint maxNumberOfResults,
											ref ArrayList candidateIndex,
											ref ArrayList candidateScore,
											ref PvsErrorInfo errorInfo )
		{
			//Parameter Check
			if ( 0 == maxNumberOfResults
				|| null == candidateIndex || true == candidateIndex.IsReadOnly 
				|| null == candidateScore || true == candidateScore.IsReadOnly )
			{
				// Unlike PvsIdentifyMatchProc, no captured data is passed in; the native call
				// receives only the population, so only the result count and lists are checked
				// here.
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}

			//VeinDataList2Population
			PvsApiIfBioAPIIdentifyPopulation population = new PvsApiIfBioAPIIdentifyPopulation();
			// A nonzero result returns at once; this method has allocated nothing yet.
			int ret = VeinDataList2Population( ref enrollDataList,
				ref population );
			if ( 0 != ret )
			{
				return ret;
			}

			//CandidateArray Create
			IntPtr candidateArray = new IntPtr();
			try
			{
				// Same sizing as in PvsIdentifyMatchProc: one PvsApiIfBioAPICandidate per
				// requested result.
				candidateArray = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPICandidate) )*(int)maxNumberOfResults );
			}
			catch ( OutOfMemoryException )
			{
					//Population Information Destroy
					FreePopulation( ref population );
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//Data Create
			GCHandle candidateHandle = GCHandle.Alloc( candidateArray, GCHandleType.Pinned );
			IntPtr pCandidate = new IntPtr();
			pCandidate = candidateHandle.AddrOfPinnedObject();
			uint farPre=0;
			uint numberOfResults=0;
            
			//BioAPI_Identify
			uint bioAPIret = BioAPI_Identify( 
				handle,
				IntPtr.Zero ,
				ref level ,
				ref farPre , 
				ref population,
				0 ,
				maxNumberOfResults ,
				ref numberOfResults,
				ref pCandidate,
				0 ,
				IntPtr.Zero
				);

			//BioAPI Result Check
			int retAPI = 0;
			// Candidates are mapped to positions in enrollDataList through the population built
			// above, which is why this happens before that population is freed below.
			if ( 0 == bioAPIret )
			{
				//BioAPI_Identify Success
				SetCandidateList( numberOfResults,population, candidateArray,ref candidateIndex,ref candidateScore );
				retAPI = 0;
			}
			else
			{
				//BioAPI_Identify Failed
				//Get Error Information
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_Identify );
				// Same mapping as in PvsIdentifyMatchProc: the cancel error level gives
				// PVS_APIIF_CANCEL, any other level PVS_APIIF_BIOAPI_ERR.
				if ( PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel )
				{
					//Normal Error
					retAPI = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else
				{
					//Critical Error
					retAPI = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}
            
			//Population Information Destroy
			FreePopulation( ref population );
			
			//CandidateArray Destroy
			Marshal.FreeCoTaskMem( candidateArray );
			//Handle Destroy
			candidateHandle.Free();

			return retAPI;
		}

		//PreSetProc
		public int Start( uint handle,
											int level,
											PvsApiIfBioAPIIdentifyPopulation presetPopulation,
											uint maxNumberOfResults,
											ref ArrayList candidateIndex,
											ref ArrayList candidateScore,
											ref PvsErrorInfo errorInfo )
		{
			//Parameter Check
			if ( 0 == maxNumberOfResults
				|| null == candidateIndex || true == candidateIndex.IsReadOnly 
				|| null == candidateScore || true == candidateScore.IsReadOnly )
			{
				return PvsApiIfTypes.PVS_APIIF_PARAM_ERR;
			}
			
			// Preset population with type only and no BIRArray, so it owns nothing and needs no
			// freeing before returning.
			PvsApiIfBioAPIIdentifyPopulation population = new PvsApiIfBioAPIIdentifyPopulation();
			population.Type = PvsBioAPITypes.PVS_APIIF_PRESET_ARRAY_TYPE;
			population.BIRArray = IntPtr.Zero;

			//CandidateArray Create
			IntPtr candidateArray = new IntPtr();
			try
			{
				candidateArray = Marshal.AllocCoTaskMem( Marshal.SizeOf( typeof(PvsApiIfBioAPICandidate) )*(int)maxNumberOfResults );
			}
			catch ( OutOfMemoryException )
			{
				// Nothing else has been allocated yet, so the allocation failure returns without
				// cleanup.
				return PvsApiIfTypes.PVS_APIIF_ALLOC_ERR;
			}

			//Data Create
			GCHandle candidateHandle = GCHandle.Alloc( candidateArray, GCHandleType.Pinned );
			IntPtr pCandidate = new IntPtr();
			pCandidate = candidateHandle.AddrOfPinnedObject();
			uint farPre=0;
			uint numberOfResults=0;
            
			//BioAPI_Identify Process
			uint bioAPIret = BioAPI_Identify( 
				handle,
				IntPtr.Zero ,
				ref level ,
				ref farPre , 
				ref population,
				0 ,
				maxNumberOfResults ,
				ref numberOfResults,
				ref pCandidate,
				0 ,
				IntPtr.Zero
				);

			//BioAPI Result Check
			int retAPI = 0;
			// Mapping uses the caller's presetPopulation, which must still hold its BIR array for
			// the pointer comparison to find matches.
			if ( 0 == bioAPIret )
			{
				//BioAPI_Identify Success
				SetCandidateList( numberOfResults,presetPopulation, candidateArray,ref candidateIndex,ref candidateScore );
				retAPI = 0;
			}
			else
			{
				//BioAPI_Identify Failed
				//Get Error Information
				errorInfo = GetErrorInfo( PvsApiIfBioAPICode.BioAPI_Identify );
				if ( PvsApiIfTypes.PVS_APIIF_ERROR_LEVEL_CANCEL == errorInfo.ErrorLevel )
				{
					//Normal Error
					retAPI = PvsApiIfTypes.PVS_APIIF_CANCEL;
				}
				else
				{
					//Critical Error
					retAPI = PvsApiIfTypes.PVS_APIIF_BIOAPI_ERR;
				}
			}
            
			//CandidateArray Destroy
			Marshal.FreeCoTaskMem( candidateArray );
			//Handle Destroy
			candidateHandle.Free();

			return retAPI;
		}
	}
}
